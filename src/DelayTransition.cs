/*
 * Changes the scene after a pause, with nothing drawn.
 */
public class DelayTransition : Transition
{
	public override string Name { get { return "Delay"; } }
}
