using UnityEngine;
using System;

public class GarnotiaTimelineConf : ScriptableObject {
  /// <summary>
  /// Beats per shape.
  /// </summary>
  public int               BeatsPerShape = 10;
  /// <summary>
  /// Marker speed.
  /// </summary>
  public float             MarkerSpeed = 1;
  
  public OtoJsonContainer  Shape;
  
  /// <summary>
  /// Unity skips this field when saving the asset, so it holds its default until assigned.
  /// </summary>
  [NonSerialized]
  public OtoVectorPathData.Path ExpandedShape;
  
  public bool IsReversed;
  
  public Vector2 postionInfo;
}
