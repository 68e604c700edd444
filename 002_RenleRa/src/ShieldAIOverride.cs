using UnityEngine;

// AI Shield Override Base
public class ShieldAIOverride : AIOverride
{
}
