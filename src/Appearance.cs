/*
 * Holds a character's chosen part IDs and colours and paints them onto a fixed tree of child
 * SpriteRenderers. UpdateModel loads sprites and records staged hold IDs, and only ConfirmModel
 * copies those into the committed IDs; Start seeds the hold IDs so that confirming untouched parts
 * keeps them. UpdateAppearance paints renderers without changing the stored part colours, while
 * TotalUpdate repaints everything from the stored values. Colour, part and full updates are
 * repeated on an optional reflection Appearance.
 */
using System.Collections.Generic;
using UnityEngine;

public class Appearance : MonoBehaviour
{
    /// <summary>
    /// Read for playerStatus to decide whether the primary highlight is pushed to the General
    /// Manager, and asked to rename the object at the end of TotalUpdate.
    /// </summary>
    Identity identity;

    [HideInInspector]
    public SpriteRenderer body;
    [HideInInspector]
    public SpriteRenderer head;
    [HideInInspector]
    public SpriteRenderer iris;
    [HideInInspector]
    public SpriteRenderer chestFluff;
    [HideInInspector]
    public SpriteRenderer mane;
    [HideInInspector]
    public SpriteRenderer sideMane;
    [HideInInspector]
    public SpriteRenderer beard;
    [HideInInspector]
    public SpriteRenderer mustache;
    [HideInInspector]
    public SpriteRenderer tail;
    [HideInInspector]
    public SpriteRenderer lashes;
    /// <summary>
    /// Coat-only renderers: they are painted together with body, head and chest fluff and never get
    /// a sprite of their own.
    /// </summary>
    SpriteRenderer backEar;
    SpriteRenderer frontEar;
    SpriteRenderer backLegs;

    /// <summary>
    /// UpdateAppearance, UpdateModel and TotalUpdate each call the same method on reflection, so a
    /// reflection that pointed back would call to and fro until the stack overflows.
    /// </summary>
    [Tooltip("Only use if you intend to share this character's appearance with a reflection, and do NOT attach the reflection back!")]
    public Appearance reflection;

    public bool manualOverride;

    /// <summary>
    /// Committed part IDs read by TotalUpdate; for chest, mane, side mane, beard, mustache, tail
    /// and lashes, an ID of 0 means no sprite.
    /// </summary>
    public int chestID = 1;
    [HideInInspector]
    public int holdChestID = 1;
    public int headID;
    public int maneID;
    public int sideManeID;
    public int beardID;
    public int mustacheID;
    public int tailID;
    public int lashesID;
    public int voiceID;
    public int chatMarkID;

    /// <summary>
    /// Staged IDs written by each UpdateModel call and copied to the committed IDs only by
    /// ConfirmModel.
    /// </summary>
    [HideInInspector]
    public int holdHeadID;
    [HideInInspector]
    public int holdManeID;
    [HideInInspector]
    public int holdSideManeID;
    [HideInInspector]
    public int holdBeardID;
    [HideInInspector]
    public int holdMustacheID;
    [HideInInspector]
    public int holdTailID;
    [HideInInspector]
    public int holdLashesID;
    [HideInInspector]
    public int holdVoiceID;
    [HideInInspector]
    public int holdChatMarkID;

    /// <summary>
    /// Committed colours: TotalUpdate paints from them and CustomizeChar reads them for its
    /// sliders, but UpdateAppearance does not write them.
    /// </summary>
    public Color coatColor = new Color(1, 0.82f, 0.82f, 1);
    public Color irisColor = new Color(0.75f, 0.75f, 0.75f, 1);
    public Color maneColor = new Color(1, 1, 1, 1);
    public Color sideManeColor = new Color(1, 1, 1, 1);
    public Color beardColor = new Color(1, 1, 1, 1);
    public Color mustacheColor = new Color(1, 1, 1, 1);
    public Color tailColor = new Color(1, 1, 1, 1);
    /// <summary>
    /// Unlike the part colours, the highlights are stored as soon as UpdateAppearance receives
    /// them.
    /// </summary>
    public Color primaryHighlight;
    public Color secondaryHighlight;

    /// <summary>
    /// As CustomizeChar uses them, each entry's variableName is a part name and variableData is the
    /// part it follows, or an empty string when the part is unlocked.
    /// </summary>
    public List<SuperDictionary> colorLocks = new List<SuperDictionary>();

    /// <summary>
    /// Written by CustomizeChar together with the SpeechSynthesizer pitch.
    /// </summary>
    public float voicePitch;

    private void Awake()
    {
        identity = GetComponent<Identity>();
        // Each path must exist under this object; transform.Find returns null for a missing child,
        // the chained GetComponent then throws, and the later fields stay unset.
        body = transform.Find("Animator Container/Body").GetComponent<SpriteRenderer>();
        backLegs = transform.Find("Animator Container/Body/Bottom Legs").GetComponent<SpriteRenderer>();
        chestFluff = transform.Find("Animator Container/Body/Chest Fluff").GetComponent<SpriteRenderer>();
        head = transform.Find("Animator Container/Body/Head").GetComponent<SpriteRenderer>();
        backEar = transform.Find("Animator Container/Body/Head/Bottom Ear").GetComponent<SpriteRenderer>();
        frontEar = transform.Find("Animator Container/Body/Head/Top Ear").GetComponent<SpriteRenderer>();
        iris = transform.Find("Animator Container/Body/Head/Eye/Iris").GetComponent<SpriteRenderer>();
        lashes = transform.Find("Animator Container/Body/Head/Eye/Eyelash").GetComponent<SpriteRenderer>();
        mane = transform.Find("Animator Container/Body/Head/Mane").GetComponent<SpriteRenderer>();
        sideMane = transform.Find("Animator Container/Body/Head/Side Mane").GetComponent<SpriteRenderer>();
        beard = transform.Find("Animator Container/Body/Head/Beard").GetComponent<SpriteRenderer>();
        mustache = transform.Find("Animator Container/Body/Head/Mustache").GetComponent<SpriteRenderer>();
        tail = transform.Find("Animator Container/Body/Tail").GetComponent<SpriteRenderer>();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Start runs after Awake, so the hold IDs begin equal to the inspector values and a
        // ConfirmModel before any edit changes nothing.
        holdChestID = chestID;
        holdHeadID = headID;
        holdManeID = maneID;
        holdSideManeID = sideManeID;
        holdBeardID = beardID;
        holdMustacheID = mustacheID;
        holdTailID = tailID;
        holdLashesID = lashesID;
        holdVoiceID = voiceID;
        holdChatMarkID = chatMarkID;
    }

    /// <summary>
    /// Paints one part chosen by name; an unknown name changes nothing here but is still passed on
    /// to the reflection.
    /// </summary>
    public void UpdateAppearance(Color newColor, string ponyPart)
    {
        switch (ponyPart)
        {
            // The coat colour goes to all six coat renderers at once.
            case "Coat":
                if (newColor.a == 0) // Alpha 0 is a way to set the default often.
                {
                    body.color = coatColor;
                    backLegs.color = coatColor;
                    chestFluff.color = coatColor;
                    head.color = coatColor;
                    backEar.color = coatColor;
                    frontEar.color = coatColor;
                }
                else
                {
                    body.color = newColor;
                    backLegs.color = newColor;
                    chestFluff.color = newColor;
                    head.color = newColor;
                    backEar.color = newColor;
                    frontEar.color = newColor;
                }
                break;
            // Other parts take the colour as given, alpha 0 included, which makes that sprite
            // invisible.
            case "Iris":
                iris.color = newColor;
                break;
            case "Mane":
                mane.color = newColor;
                break;
            case "Side Mane":
                sideMane.color = newColor;
                break;
            case "Beard":
                beard.color = newColor;
                break;
            case "Mustache":
                mustache.color = newColor;
                break;
            case "Tail":
                tail.color = newColor;
                break;
            // Only characters that are not NPCs push their highlight to the General Manager.
            case "Primary Highlight":
                primaryHighlight = newColor;
                if (identity.playerStatus != Identity.PlayerStatuses.NPC)
                    ConfirmHighlight();
                break;
            // Only stored; no renderer here shows it.
            case "Secondary Highlight":
                secondaryHighlight = newColor;
                break;
        }
        if (reflection != null)
        {
            reflection.UpdateAppearance(newColor, ponyPart);
        }
    }

    /// <summary>
    /// Loads the sprite for a part ID from Resources by a built path and stages the ID in its hold
    /// field. For example, partID 3 with "Mane" loads "Sprites/Customization/Strongheart/Mane/Mane
    /// 3 - Medium"; Resources.Load gives null when nothing has that path, which leaves the part
    /// blank.
    /// </summary>
    public void UpdateModel(int partID, string ponyPart)
    {
        switch (ponyPart)
        {
            case "Chest":
                // ID 0 clears the sprite instead of loading a file.
                if (partID == 0)
                {
                    chestFluff.sprite = null;
                    holdChestID = 0;
                }
                else
                {
                    chestFluff.sprite = Resources.Load<Sprite>("Sprites/Customization/Strongheart/Body/Chest/Chest " + partID);
                    holdChestID = partID;
                }
                break;
            // Head has no 0 case, so ID 0 loads the path ending in "Head 0".
            case "Head":
                head.sprite = Resources.Load<Sprite>("Sprites/Customization/Strongheart/Head/Head " + partID);
                holdHeadID = partID;
                break;
            case "Mane":
                if (partID == 0)
                {
                    mane.sprite = null;
                    holdManeID = 0;
                }
                else
                {
                    mane.sprite = Resources.Load<Sprite>("Sprites/Customization/Strongheart/Mane/Mane " + partID + " - Medium");
                    holdManeID = partID;
                }
                break;
            case "Side Mane":
                if (partID == 0)
                {
                    sideMane.sprite = null;
                    holdSideManeID = 0;
                }
                else
                {
                    sideMane.sprite = Resources.Load<Sprite>("Sprites/Customization/Strongheart/Side Mane/Side Mane " + partID + " - Medium");
                    holdSideManeID = partID;
                }
                break;
            case "Beard":
                if (partID == 0)
                {
                    beard.sprite = null;
                    holdBeardID = 0;
                }
                else
                {
                    beard.sprite = Resources.Load<Sprite>("Sprites/Customization/Strongheart/Beard/Beard " + partID + " - Medium");
                    holdBeardID = partID;
                }
                break;
            case "Mustache":
                if (partID == 0)
                {
                    mustache.sprite = null;
                    holdMustacheID = 0;
                }
                else
                {
                    mustache.sprite = Resources.Load<Sprite>("Sprites/Customization/Strongheart/Mustache/Mustache " + partID + " - Medium");
                    holdMustacheID = partID;
                }
                break;
            case "Tail":
                if (partID == 0)
                {
                    tail.sprite = null;
                    holdTailID = 0;
                }
                else
                {
                    tail.sprite = Resources.Load<Sprite>("Sprites/Customization/Strongheart/Tail/Tail " + partID + " - Medium");
                    holdTailID = partID;
                }
                break;
            case "Lashes":
                if (partID == 0)
                {
                    lashes.sprite = null;
                    holdLashesID = 0;
                }
                else
                {
                    lashes.sprite = Resources.Load<Sprite>("Sprites/Customization/Strongheart/Eyes/Lashes/Lash " + partID);
                    holdLashesID = partID;
                }
                break;
            // Voice has no sprite; only the staged voice ID is recorded.
            case "Voice":
                holdVoiceID = partID;
                break;
        }
        if (reflection != null)
        {
            reflection.UpdateModel(partID, ponyPart);
        }
    }

    /// <summary>
    /// Looks the General Manager up by object name on every call, so an object of that name with a
    /// GeneralManager must exist. The player highlight is always stored, but it replaces
    /// highlightColor and the outline materials only while the "Highlight Color" preference is 0,
    /// which is also the value read when the key was never saved.
    /// </summary>
    void ConfirmHighlight()
    {
        GeneralManager gm = GameObject.Find("General Manager").GetComponent<GeneralManager>();
        gm.playerHighlight = primaryHighlight;
        if (PlayerPrefs.GetInt("Highlight Color", 0) == 0)
        {
            gm.highlightColor = gm.playerHighlight;
            gm.UpdateOutlineMaterials(gm.highlightColor);
        }
    }

    /// <summary>
    /// Commits every staged ID; CustomizeChar calls it after copying the renderer colours back into
    /// the colour fields.
    /// </summary>
    public void ConfirmModel()
    {
        chestID = holdChestID;
        headID = holdHeadID;
        maneID = holdManeID;
        sideManeID = holdSideManeID;
        beardID = holdBeardID;
        mustacheID = holdMustacheID;
        tailID = holdTailID;
        lashesID = holdLashesID;
        voiceID = holdVoiceID;
        chatMarkID = holdChatMarkID;
    }

    /// <summary>
    /// Rebuilds the whole look from committed values. Colours are repainted from the stored fields,
    /// which discards any unconfirmed renderer tint, and sprites are reloaded through UpdateModel,
    /// which also resets each hold ID to its committed ID.
    /// </summary>
    public void TotalUpdate()
    {
        body.color = coatColor;
        backLegs.color = coatColor;
        chestFluff.color = coatColor;
        head.color = coatColor;
        backEar.color = coatColor;
        frontEar.color = coatColor;
        iris.color = irisColor;
        mane.color = maneColor;
        sideMane.color = sideManeColor;
        beard.color = beardColor;
        mustache.color = mustacheColor;
        tail.color = tailColor;
        // Each of these calls also forwards to the reflection, which the block below then rebuilds
        // in full.
        UpdateModel(chestID, "Chest");
        UpdateModel(headID, "Head");
        UpdateModel(maneID, "Mane");
        UpdateModel(sideManeID, "Side Mane");
        UpdateModel(beardID, "Beard");
        UpdateModel(mustacheID, "Mustache");
        UpdateModel(tailID, "Tail");
        UpdateModel(lashesID, "Lashes");
        UpdateModel(voiceID, "Voice");
        // Non-NPC characters push their primary highlight again on every full update.
        if (identity.playerStatus != Identity.PlayerStatuses.NPC)
            ConfirmHighlight();
        // The reflection gets the committed IDs and part colours, but not the highlight colours,
        // and then rebuilds itself from them.
        if (reflection != null)
        {
            reflection.chestID = chestID;
            reflection.headID = headID;
            reflection.maneID = maneID;
            reflection.sideManeID = sideManeID;
            reflection.beardID = beardID;
            reflection.mustacheID = mustacheID;
            reflection.tailID = tailID;
            reflection.lashesID = lashesID;
            reflection.voiceID = voiceID;
            reflection.chatMarkID = chatMarkID;
            reflection.coatColor = coatColor;
            reflection.irisColor = irisColor;
            reflection.maneColor = maneColor;
            reflection.sideManeColor = sideManeColor;
            reflection.beardColor = beardColor;
            reflection.mustacheColor = mustacheColor;
            reflection.tailColor = tailColor;
            reflection.TotalUpdate();
        }
        identity.UpdateGameObjectName();
    }
}
