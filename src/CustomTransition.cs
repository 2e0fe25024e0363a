/*
 * The transition MainScene picks by name ("Custom"). No scene supplies an effect of its own, so it
 * fades like FadeTransition.
 */
public class CustomTransition : FadeTransition
{
	public override string Name { get { return "Custom"; } }
}
