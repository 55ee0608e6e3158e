// Stand-in for the Realistic Car Controller asset (vehicle physics is not rebuilt): the enabled
// vehicle burns fuel through GameManager while its throttle is not zero and, unless out of fuel,
// drives from the on-screen controls named Gas, Brake, Left and Right.
using System;
using UnityEngine;

public class RCCUIController : MonoBehaviour
{
    /// <summary>0 to 1, as the player presses the control.</summary>
    public float input;
}

public class RCCCarControllerV2 : MonoBehaviour
{
    public float maxspeed = 60;
    public float MyMaxSpeed = 60;
    public bool OutOfFuel;
    public Transform RearLeftWheelTransform;
    public GameManager.ControlType controlType;

    public void SetControls()
    {
        controlType = GameManager.Instance.controlType;
    }

    float Control(string name)
    {
        GameObject go = GameObject.Find(name);
        return go == null ? 0 : go.GetComponent<RCCUIController>().input;
    }

    /// <summary>Burns fuel while the throttle is not zero; unless out of fuel, moves along forward at
    /// (gas - brake) x maxspeed km/h and turns by right - left, 90 degrees a second.</summary>
    void FixedUpdate()
    {
        float throttle = Control("Gas") - Control("Brake");
        if (throttle != 0)
            GameManager.Instance.FuelConsumption(Math.Abs(throttle));
        if (OutOfFuel)
            return;
        float distance = throttle * maxspeed / 3.6f * Time.deltaTime;
        transform.rotation = transform.rotation * Quaternion.Euler(0, (Control("Right") - Control("Left")) * 90 * Time.deltaTime, 0);
        transform.position = transform.position + transform.forward * distance;
        RearLeftWheelTransform.localRotation = RearLeftWheelTransform.localRotation * Quaternion.Euler(distance * 100, 0, 0);
    }
}

public class RCCCarCamera : MonoBehaviour
{
    public Transform playerCar;

    void Update()
    {
        if (playerCar == null)
            return;
        transform.position = playerCar.position - playerCar.forward * 10 + Vector3.up * 5;
        transform.LookAt(playerCar);
    }
}
