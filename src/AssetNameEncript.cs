/// <summary>
/// Extension returning the given string unchanged, called as name.AssetName().
/// </summary>
public static class AssetNameEncript {
        public static string AssetName(this string name) {
                return name;
        }
}
