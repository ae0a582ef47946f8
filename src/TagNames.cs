/*
 * Defines Unity tag names as static read-only strings; the class itself holds no other state.
 */
using UnityEngine;

public class TagNames : MonoBehaviour
{
    public static readonly string Player = "Player";
    public static readonly string PlayerHelper = "PlayerHelper";

    public static readonly string DisableLevel = "DisableLevel";
    public static readonly string EnableLevel = "EnableLevel";
}
