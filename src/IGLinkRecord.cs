/// <summary>
/// Contract with two calls, one to start a recording and one to stop it.
/// </summary>
public interface IGLinkRecord
{
	void startRecord();
	void stopRecord();
}
