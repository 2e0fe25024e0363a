/*
 * Closes and opens the view through a hexagon spotlight. The mask is art the project does not have, so it
 * fades like FadeTransition.
 */
public class HexagonSpotlightTransition : FadeTransition
{
	public override string Name { get { return "HexagonSpotlight"; } }
}
