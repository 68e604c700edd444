/// <summary>
/// Holds the project's tag names as string constants in a nested Tags class, so they can be passed
/// to CompareTag or FindWithTag instead of typed-in literals. Each value must exactly match a tag
/// defined in the Unity project, because tags are compared by name.
/// </summary>
public static class UnityConstants {

    public static class Tags {
        public static readonly string Untagged = "Untagged";
        public static readonly string CameraShaker = "CameraShaker";
        public static readonly string CameraTarget = "CameraTarget";
        public static readonly string CampaignLevel = "CampaignLevel";
        public static readonly string ControlStation = "ControlStation";
        public static readonly string LevelDetails = "LevelDetails";
        public static readonly string Present = "Present";
        public static readonly string Shield = "Shield";
        public static readonly string Ship = "Ship";
        public static readonly string ShipExtension = "ShipExtension";
        public static readonly string ShipHitSphere = "ShipHitSphere";
        public static readonly string Teleporter = "Teleporter";
        public static readonly string WorldMap = "WorldMap";
    }
}
