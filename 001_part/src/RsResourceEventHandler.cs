/// <summary>
/// The callback for RsResourceManager.Load, called with the URL, the outcome, the progress and the
/// file.
/// </summary>
public delegate void RsResourceEventHandler(string inURL, RsResourceLoadEvent inEvent, float inProgress, object inFile);
