using UnityEngine;
using UnityEngine.InputSystem;

// Component containing script for whole game
public class MasterScript : MonoBehaviour
{
    /// <summary>
    /// Each entry holds a part of the game's script; order of the array is left to the scene setup.
    /// </summary>
    public Act[] acts;
}
