using System;

/// <summary>
/// Whether a bullet can be reflected and what a reflection does to it: the speed boost (decaying
/// at boostDamping per second), the origin switch and duplication.
/// </summary>
[Serializable]
public class BulletReflectionProperties
{
	public bool reflectable;
	public float reflectionBoost;
	public float boostDamping;
	public bool changeOriginOnReflaction;
	public bool allowDuplication;
}
