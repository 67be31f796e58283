using UnityEngine;

public class RotateBehaviour : MonoBehaviour
{
    public float rotateSpeed;

    Transform trans;
    
    // Start is called before the first frame update
    void Start()
    {
        trans = transform;
    }

    // Update is called once per frame
    void Update()
    {
        // rotateSpeed is in degrees per second around Z, independent of frame rate.
        trans.Rotate(Vector3.forward * rotateSpeed * Time.deltaTime);
    }
}
