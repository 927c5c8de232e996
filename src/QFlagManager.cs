/*
 * Triggers a QuestFlag on the root object only when the flag's quester matches the character's
 * Identity UID, handing over that character's QuestLog.
 */
using UnityEngine;

public static class QFlagManager
{
    public static void TriggerFlag(GameObject rootObject, Transform character)
    {
        if(rootObject.GetComponent<QuestFlag>() != null)
        {
            Identity charID = character.GetComponent<Identity>();

            if(rootObject.GetComponent<QuestFlag>().quester == charID.UID)
            {
                rootObject.GetComponent<QuestFlag>().TriggerFlag(character.GetComponent<QuestLog>());
            }
        }
    }
}
