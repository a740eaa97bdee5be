using UnityEngine;

public class Test : MonoBehaviour
{
    private int a;
    /// <summary>
    /// Copies A.a by value at Awake, so later changes to A.a do not reach this field.
    /// </summary>
    private void Awake()
    {
        a = A.a;
        
    }

    // Start is called before the first frame update
    void Start()
    {
        Debug.Log(a);
        // Both logs print the same value, since a holds the copy taken in Awake.
        A.a = 10;
        Debug.Log(a);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}

public class A
{
    public static  int a = 0;
}
