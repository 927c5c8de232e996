using UnityEngine;

public class Realm : MonoBehaviour
{
    public static Realm instance { get; private set; }

    void Awake() 
    {
        //We are not allowing the creation of multiple Realms
        if (instance != null && instance != this) 
        {
            // Destroys only this component, not its GameObject; the first Realm stays the
            // instance.
            Destroy(this);
            return;
        }
        
        instance = this;
    }
    
    public string realmName;
    public float version;
}
