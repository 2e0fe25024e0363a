/*
 * Bounded history kept in a ring: Add puts an item on top and, once capacity is reached, drops the
 * oldest; Pop takes the most recent.
 */
public class CircularQuene<T>
{
	T[] buffer;
	int head;
	int count;

	public CircularQuene(int capacity)
	{
		buffer = new T[capacity];
	}

	public int Count { get { return count; } }

	public void Add(T item)
	{
		buffer[(head + count) % buffer.Length] = item;
		if (count < buffer.Length)
			count++;
		else
			head = (head + 1) % buffer.Length;
	}

	public T Pop()
	{
		if (count == 0)
			throw new System.InvalidOperationException("CircularQuene is empty.");
		count--;
		int index = (head + count) % buffer.Length;
		T item = buffer[index];
		buffer[index] = default(T);
		return item;
	}

	public void Clear()
	{
		System.Array.Clear(buffer, 0, buffer.Length);
		head = 0;
		count = 0;
	}
}
