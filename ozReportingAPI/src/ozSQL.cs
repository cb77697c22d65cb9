namespace ozDatabase
{
  /// <summary>
  /// The host's database handle, passed to Export; no member of it is used here.
  /// </summary>
  public class ozSQL
  {
  }
}
