/*
 * Empty MonoBehaviour with no members or behaviour of its own.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AnimatedScalePlural : MonoBehaviour
{
}
