using UnityEngine;

/// <summary>
/// The tank's drive: reports its speed to the tank and takes its wheels off when it dies.
/// </summary>
public class Movement : MonoBehaviour
{
    Initialization tank;

    void Start()
    {
        tank = GetComponent<Initialization>();
    }

    void Update()
    {
        tank.velocity = GetComponent<Rigidbody>().velocity.magnitude;
    }

    public void DestoryWheels()
    {
        foreach (WheelCollider wheel in GetComponentsInChildren<WheelCollider>())
        {
            Destroy(wheel);
        }
    }
}
