/*
 * Marks a component made from its own prefab by Widget.Create.
 */
public interface IWidget
{
}
