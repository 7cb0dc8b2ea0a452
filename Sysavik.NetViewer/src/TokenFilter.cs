/// <summary>
/// Pairs an endpoint with a display label and key taken from the config source.
/// </summary>
internal sealed class TokenFilter
{
  public readonly Endpoint Target;
  public readonly string Label;
  public readonly string Key;
  public TokenFilter(ConfigSource config, Endpoint endpoint)
  {
    Target = endpoint;
    // When dqu() is true the endpoint's own tlt is the label; otherwise the config supplies it.
    Label = config.dqu() ? endpoint.tlt : config.dqs();
    Key = config.dqq();
  }
  public bool IsTerminal()
  {
    // True only when tlr matches one of these thirteen table entries exactly; anything else,
    // including null, is false.
    if (Target.tlr == StringTable.hex(-1536252599) || Target.tlr == StringTable.hex(-1536252547) || Target.tlr == StringTable.hex(-1536252573) || Target.tlr == StringTable.hex(-1536252866) || Target.tlr == StringTable.hex(-1536252727) || Target.tlr == StringTable.hex(-1536247308) || Target.tlr == StringTable.hex(-1536252455) || Target.tlr == StringTable.hex(-1536252470) || Target.tlr == StringTable.hex(-1536252423) || Target.tlr == StringTable.hex(-1536252440) || Target.tlr == StringTable.hex(-1536252671) || Target.tlr == StringTable.hex(-1536252619) || Target.tlr == StringTable.hex(-1536252633))
      return true;
    return false;
  }
}
