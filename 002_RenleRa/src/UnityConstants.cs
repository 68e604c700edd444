public static class UnityConstants {

    public static class Tags {
        /// <summary>
        /// Unity's built-in default tag; CompareTag with it matches objects that have no tag.
        /// </summary>
        public static readonly string Untagged = "Untagged";
    }
}
