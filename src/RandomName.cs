/*
 * Builds random first and last names from inspector word lists and sends them to CustomizeChar.
 * Awake adds every flexible noun to the nouns and its adjective form to the adjectives, then sorts
 * nouns into prefix and suffix pools. GenerateName rolls percentage chances to produce either an
 * adjective plus a noun surname or a single noun, which may be compounded from the pools. Awake
 * must run before GenerateName, since the pools are filled there.
 */
using UnityEngine;
using UnityEngine.Assertions;
using System.Collections.Generic;

public class RandomName : MonoBehaviour
{
    public CustomizeChar customizeChar;
    
    /// <summary>
    /// Compared against DiceRoll's 0–100 result with &lt;=, so 0 still passes on a roll of 0 (1 in
    /// 101) and 100 always passes.
    /// </summary>
    [Range(0, 100)]
    public int fullNameChance;

    [Range(0, 100)]
    public int compoundNounChance;

    [Tooltip("These adjectives can only be displayed as adjectives. Put it in 'Flexible Nouns' if it can be both.")]
    public List<string> staticAdjectives;

    [Tooltip("These nouns can only be displayed as nouns. Put it in 'Flexible Nouns' if it can be an adjective, too.")]
    public List<CompoundNoun> staticNouns;

    [Tooltip("These can either be displayed as they are: nouns, or turned into adjectives with a suffix like -ie.")]
    public FlexibleNoun[] flexibleNouns;

    private List<string> prefixNouns = new List<string>();
    private List<string> suffixNouns = new List<string>();
    /// <summary>
    /// A noun flagged both prefix and suffix is added twice, which doubles its odds in the
    /// single-name branch.
    /// </summary>
    private List<CompoundNoun> compoundNouns = new List<CompoundNoun>();

    private void Awake()
    {
        foreach (FlexibleNoun theFlex in flexibleNouns)
        {
            // The inspector-assigned lists are extended in place at runtime.
            staticNouns.Add(theFlex.compoundNoun);
            staticAdjectives.Add(ConvertNounToAdjective(theFlex));
        }

        foreach(CompoundNoun compNoun in staticNouns)
        {
            if (compNoun.prefixCompound)
            {
                prefixNouns.Add(compNoun.noun);
                compoundNouns.Add(compNoun);
            }

            if (compNoun.suffixCompound)
            {
                suffixNouns.Add(compNoun.noun);
                compoundNouns.Add(compNoun);
            }
        }
    }

    public void GenerateName()
    {
        string newName = "Pony";
        string newLastName = "";

        if(DiceRoll() <= fullNameChance)
        {
            newName = staticAdjectives[Random.Range(0, staticAdjectives.Count)];

            CompoundNoun firstPart = staticNouns[Random.Range(0, staticNouns.Count)];
            // firstPart only decides whether to compound; the noun that is compounded is drawn
            // again. A noun with both flags gets two rolls, so a 50% chance becomes about 75%.
            if ((firstPart.prefixCompound && DiceRoll() <= compoundNounChance) || (firstPart.suffixCompound && DiceRoll() <= compoundNounChance))
            {
                newLastName = MakeCompoundNoun(staticNouns[Random.Range(0, staticNouns.Count)]);
            }
            else
            {
                newLastName = staticNouns[Random.Range(0, staticNouns.Count)].noun;
            }
        }
        else
        {
            // compoundNouns must not be empty here. When the roll fails, the fallback draws from
            // all nouns, not from nameParts.
            CompoundNoun nameParts = compoundNouns[Random.Range(0, compoundNouns.Count)];
            if(DiceRoll() <= compoundNounChance) //There's a chance the noun alone is already compound.
            {
                newName = MakeCompoundNoun(nameParts);
            }
            else
            {
                newName = staticNouns[Random.Range(0, staticNouns.Count)].noun;
            }
        }

        customizeChar.UpdateIdentity("Name", newName);
        customizeChar.UpdateIdentity("Last Name", newLastName);
    }

    private string ConvertNounToAdjective(FlexibleNoun flexNoun)
    {
        string convertedAdjective = flexNoun.compoundNoun.noun;

        if (flexNoun.adjReplacesLastLetter)
        {
            // Drops the final character before the suffix is added, so "Rose" with suffix "y"
            // gives "Rosy". Without the flag, "Storm" with "y" gives "Stormy".
            convertedAdjective = convertedAdjective.Remove(convertedAdjective.ToCharArray().Length - 1, 1);
        }

        convertedAdjective += flexNoun.adjSuffix.ToString();

        return convertedAdjective;
    }

    private string MakeCompoundNoun(CompoundNoun compNoun)
    {
        string compoundNoun = compNoun.noun;
        string addition = "";
        bool newStringIsFirst;

        // A prefix noun goes first and gets a lowercased suffix-pool noun appended: "Star" and
        // "Fall" give "Starfall". A suffix noun is lowercased and gets a prefix-pool noun placed
        // in front. The matching pool must not be empty.
        if(compNoun.prefixCompound && compNoun.suffixCompound)
        {
            if(Random.value >= 0.5f)
            {
                newStringIsFirst = true;
            }
            else
            {
                newStringIsFirst = false;
            }
        }
        else if(!compNoun.prefixCompound && !compNoun.suffixCompound)
        {
            return compoundNoun;
        }
        else if(compNoun.prefixCompound)
        {
            newStringIsFirst = true;
        }
        else
        {
            newStringIsFirst = false;
        }

        if (newStringIsFirst)
        {
            addition = suffixNouns[Random.Range(0, suffixNouns.Count)];
            addition = addition.ToLower();
            compoundNoun += addition;
        }
        else
        {
            addition = prefixNouns[Random.Range(0, prefixNouns.Count)];
            compoundNoun = compoundNoun.ToLower();

            compoundNoun = compoundNoun.Insert(0, addition);
        }

        return compoundNoun;
    }

    private int DiceRoll()
    {
        // The upper bound of the int overload is exclusive, so rolls run from 0 to 100 inclusive.
        int roll = Random.Range(0, 101);
        return roll;
    }
}
