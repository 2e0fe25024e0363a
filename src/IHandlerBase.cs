/*
 * Base of every scene, popup, overlay and widget handler: the object that fills its view from the
 * data. Scene sends "DoDataExchange" before each enter message.
 */
public interface IHandlerBase
{
	void DoDataExchange();
}
