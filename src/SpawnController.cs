using UnityEngine;

/// <summary>
/// Sits on a vehicle shop spawn point; isPlace is set once a bought vehicle has been placed there.
/// </summary>
public class SpawnController : MonoBehaviour {

    public bool isPlace;

}
