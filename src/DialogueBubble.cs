using UnityEngine;
using TMPro;
using UnityEngine.UI;


public class DialogueBubble : MonoBehaviour
{
	private RectTransform thisRect;
	public RectTransform chipRect;

	[HideInInspector] public Transform parent;
	public TMP_Text nameText, dialogueText;
	public Image nameBorder, chatBorder, continueIcon, respondIcon, chatMark;
	public Animator iconsAnimator;
	public TMP_Text holdHint;

	private float bubbleHeight, bubbleWidth;
	private Vector2 bubbleTrackVector, parentPos;

	public bool tracking;
	[HideInInspector] public bool trackingLock, playerControls, opened;
	[HideInInspector] public bool readyToRevealHoldHint;

	// Start is called before the first frame update
	void Start()
	{
		// Index 0 is this object's own RectTransform, so index 1 is the first child, taken as the
		// bubble body; index 3 below is read as the chat chip, so the hierarchy order must not
		// change.
		thisRect    = GetComponentsInChildren<RectTransform>()[1];
		bubbleTrackVector = Camera.main.WorldToScreenPoint(parent.position);
		parentPos         = bubbleTrackVector;
		tracking          = true;
		opened            = true; //Shown for a frame, so RemoveTextBubble lets its close animation play.
		playerControls    = false; //On being stepped into, human characters will cause the control to be enabled.

		// Half sizes are kept because the position being set is the bubble's centre.
		bubbleHeight = thisRect.rect.height / 2;
		bubbleWidth  = thisRect.rect.width / 2;

		//Add chat chip dimensions
		bubbleHeight += GetComponentsInChildren<RectTransform>()[3].rect.height / 2;

		//Make changes to bubble appearance dependant on character appearance
		var appearance = parent.GetComponent<Appearance>();
		nameBorder.color = appearance.primaryHighlight;
		chatBorder.color = appearance.secondaryHighlight;
		continueIcon.color = appearance.primaryHighlight;
		respondIcon.color = appearance.primaryHighlight;
		holdHint.color = appearance.primaryHighlight;

		// A chat mark ID of 0 leaves the mark hidden; any other ID loads "Chat Mark <ID>" from
		// Resources.
		if (appearance.chatMarkID != 0)
		{
			chatMark.gameObject.SetActive(true);
			chatMark.sprite = Resources.Load<Sprite>("Sprites/Customization/Chat Marks/Chat Mark " + appearance.chatMarkID.ToString());
		}

		//Update values for safety and accuracy
		CompensateForResolutionChanges();
	}

	void CompensateForResolutionChanges()
	{
		// Sizes are authored at 3840x2160; at 1920x1080 both halves are scaled by 0.5.
		bubbleHeight *= Screen.height / 2160f;
		bubbleWidth *= Screen.width / 3840f;
	}

	void Update()
	{
		parentPos = Camera.main.WorldToScreenPoint(parent.position);

		//Push dialogue text box up to the top border of the screen:
		if (parentPos.y > Screen.height * 0.8f - bubbleHeight)
		{
			bubbleTrackVector.y = Screen.height - bubbleHeight;
			ToggleBubbleChip(false);
		}

		//Else pull box down to the bottom border:
		else if (parentPos.y < (-(Screen.height) * 0.2f) + bubbleHeight)
			bubbleTrackVector.y = bubbleHeight;

		//Otherwise locate above parent character:
		else
		{
			// The usual spot is 20% of the screen height above the speaker.
			bubbleTrackVector.y = parentPos.y + (Screen.height * 0.2f);
			ToggleBubbleChip(true);
		}

		// Clamps horizontally so the whole bubble stays on screen.
		if (parentPos.x > Screen.width - bubbleWidth)
			bubbleTrackVector.x = Screen.width - bubbleWidth;
		else if (parentPos.x < bubbleWidth)
			bubbleTrackVector.x = bubbleWidth;
		else
			bubbleTrackVector.x = parentPos.x;

		if (tracking == true && trackingLock == false)
			transform.position = bubbleTrackVector;

		else
			transform.position = new Vector2(Screen.width * 0.5f, Screen.height - bubbleHeight);

		//Shift the bubble chip to match the parent's screen position:
		if (parentPos.x > Screen.width / 2 - bubbleWidth * 0.8f && parentPos.x < Screen.width / 2 + bubbleWidth * 0.8f)
			chipRect.position = new Vector2(parentPos.x, chipRect.position.y);
	}

	public void WarmupControl(float delay)
	{
		Invoke(nameof(EnableControl), delay);
		// The safety check runs at twice the delay, after controls have been enabled.
		Invoke(nameof(SafetyCheck), delay * 2);
	}

	void EnableControl()
	{
		playerControls = true;
	}

	public void WarmupSafetyCheck(float delay)
	{
		Invoke(nameof(SafetyCheck), delay * 2);
	}

	public void SafetyCheck()
	{
		// A bubble that is still empty after the delay clears the speaker's intent and moves the
		// conversation on, so it cannot stall.
		if (isActiveAndEnabled == true && dialogueText.text.ToCharArray().Length < 1)
		{
			parent.GetComponent<DialogueHandler>().intent = DialogueHandler.intentCatalogue.None;
			GameObject.Find("Conversation Manager").GetComponent<ConversationManager>().ContinueConversation(parent.GetComponent<DialogueHandler>().activeConvo);
		}
	}

	public void ToggleBubbleChip(bool toggleOn)
	{
		if (toggleOn)
			chipRect.gameObject.SetActive(true);
		else
			chipRect.gameObject.SetActive(false);
	}

	/// <summary>
	/// Statuses are 0 reset, 1 continue, 2 respond, 3 holding and 7 continue idle; any other value
	/// just clears everything.
	/// </summary>
	public void ToggleIndicator(int status)
	{
		// Every icon and trigger is cleared first so that a trigger from an earlier call cannot
		// fire alongside the new one.
		continueIcon.gameObject.SetActive(false);
		respondIcon.gameObject.SetActive(false);
		iconsAnimator.SetBool("Holding", false);
		iconsAnimator.ResetTrigger("Reset");
		iconsAnimator.ResetTrigger("Continue Reveal");
		iconsAnimator.ResetTrigger("Continue Idle");
		iconsAnimator.ResetTrigger("Respond Reveal");
		iconsAnimator.ResetTrigger("Hold Hint Reveal");

		switch (status)
		{
			default: return;
			//Reset to no prompt:
			case 0:
				iconsAnimator.SetTrigger("Reset");
				break;
			//Continue prompt:
			case 1:
				continueIcon.gameObject.SetActive(true);
				iconsAnimator.SetTrigger("Continue Reveal");
				readyToRevealHoldHint = false;
				break;
			//Respond prompt:
			case 2:
				respondIcon.gameObject.SetActive(true);
				iconsAnimator.SetTrigger("Respond Reveal");
				break;
			//Hold prompt pressed:
			case 3:
				iconsAnimator.SetBool("Holding", true);
				break;
			//Continue idle:
			case 7:
				continueIcon.gameObject.SetActive(true);
				iconsAnimator.SetTrigger("Continue Idle");
				break;
		}
	}
}
