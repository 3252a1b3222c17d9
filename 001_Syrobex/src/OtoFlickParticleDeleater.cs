/*
 * Adds an Init overload that runs the base Init, which plays StartState.
 */
using UnityEngine;

public class OtoFlickParticleDeleater : AnimatorDeleater
{
    public void Init(Vector2 speed, System.Action<GameObject> callback)
    {
        base.Init(callback);
    }
}
