/// <summary>
/// Holds the bundle version string as a single read-only static value.
/// </summary>
public static class CurrentBundleVersion {
 public static readonly string Version = "1.4.59";
}
