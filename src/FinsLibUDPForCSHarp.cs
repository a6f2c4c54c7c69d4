/// <summary>
/// Empty public class with only a parameterless constructor and no members.
/// </summary>
public class FinsLibUDPForCSHarp {
  public FinsLibUDPForCSHarp() {
  }
}
