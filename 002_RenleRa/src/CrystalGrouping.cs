/*
 * Holds a pair of crystal types, front and back, and converts it to and from a string-keyed
 * dictionary that stores each type as an int. The query methods treat the pair as unordered for
 * equality and test it for empty, full or override.
 */
using System.Collections.Generic;

/// <summary>
/// Handles a cluster of two crystals: a front crystal and a back crystal.
/// </summary>
[System.Serializable]
public class CrystalGrouping {
  public CrystalType frontCrystalType;
  public CrystalType backCrystalType;

  public CrystalGrouping(CrystalType frontCrystalType, CrystalType backCrystalType) {
    this.frontCrystalType = frontCrystalType;
    this.backCrystalType = backCrystalType;
  }

  public static CrystalGrouping CreateFromDictionary(Dictionary<string, object> dictionary) {
    // The None arguments only satisfy the single constructor; both fields are overwritten by the
    // next two lines.
    CrystalGrouping crystalGrouping = new CrystalGrouping(CrystalType.None, CrystalType.None);
    crystalGrouping.frontCrystalType = (CrystalType) JSONHelper.GetInt32("frontCrystalType", dictionary, 0);
    crystalGrouping.backCrystalType = (CrystalType) JSONHelper.GetInt32("backCrystalType", dictionary, 0);
    return crystalGrouping;
  }

  public Dictionary<string, object> ToDictionary() {
    Dictionary<string, object> dictionary = new Dictionary<string, object>();
    dictionary.Add("frontCrystalType", (int)frontCrystalType);
    dictionary.Add("backCrystalType", (int)backCrystalType);
    return dictionary;
  }

  public bool EqualsCrystalGrouping(CrystalGrouping crystalGrouping) {
    // Matches in either order, so (A, B) equals (B, A); a null argument throws
    // NullReferenceException.
    return (frontCrystalType == crystalGrouping.frontCrystalType && backCrystalType == crystalGrouping.backCrystalType) ||
           (frontCrystalType == crystalGrouping.backCrystalType && backCrystalType == crystalGrouping.frontCrystalType);
  }

  public bool IsEmpty() {
    // A grouping with exactly one None, such as (A, None), is neither empty nor full.
    return frontCrystalType == CrystalType.None && backCrystalType == CrystalType.None;
  }

  public bool IsFull() {
    return frontCrystalType != CrystalType.None && backCrystalType != CrystalType.None;
  }

  public bool IsOverride() {
    // Only the front slot is checked, although GenerateOverrideCrystalGrouping sets both slots to
    // Override.
    return frontCrystalType == CrystalType.Override;
  }

  public static CrystalGrouping GenerateEmptyCrystalGrouping() {
    return new CrystalGrouping(CrystalType.None, CrystalType.None);
  }

  public static CrystalGrouping GenerateOverrideCrystalGrouping() {
    return new CrystalGrouping(CrystalType.Override, CrystalType.Override);
  }

  public override string ToString() {
    return string.Format("Front: {0}, Back: {1}", frontCrystalType, backCrystalType);
  }
}
