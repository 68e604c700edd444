using System;
using UnityEngine;

[Serializable]
public class Ship
{
  public string id;

  public string displayNameKey;
  public Sprite displayImage;
  public Sprite lockedImage;
  public string descriptionKey;

  /// <summary>
  /// Crystal variant tied to this vessel.
  /// </summary>
  public CrystalType crystalVariant;

  // Whether the mission log book icon for a world should be unlocked when completing the world with this ship (starting from level 1).
  public bool awardShipBadge;

  public GameObject shipPrefab;
}
