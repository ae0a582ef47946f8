using UnityEngine;

/// <summary>
/// The scenery behind the levels. GameController keeps a reference to it and calls nothing on it.
/// </summary>
public class BackEnvironment : MonoBehaviour
{
}
