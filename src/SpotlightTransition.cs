/*
 * Closes and opens the view through a round spotlight. The mask is art the project does not have, so it
 * fades like FadeTransition.
 */
public class SpotlightTransition : FadeTransition
{
	public override string Name { get { return "Spotlight"; } }
}
