using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
    public float destoryTime = 1;
    // Start is called before the first frame update
    void Start()
    {
        // Removes the object destoryTime seconds after it starts.
        Destroy(this.gameObject, destoryTime);
    }
}
