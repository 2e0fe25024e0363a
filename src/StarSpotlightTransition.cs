/*
 * Closes and opens the view through a star-shaped spotlight. The mask is art the project does not have, so it
 * fades like FadeTransition.
 */
public class StarSpotlightTransition : FadeTransition
{
	public override string Name { get { return "StarSpotlight"; } }
}
