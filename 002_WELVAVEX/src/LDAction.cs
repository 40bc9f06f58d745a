namespace LDSystem
{
	/// <summary>
	/// Callback with two or three arguments; the platform SDK's answers (result, error) come through it.
	/// </summary>
	public delegate void LDAction<T1, T2>(T1 t1, T2 t2);

	public delegate void LDAction<T1, T2, T3>(T1 t1, T2 t2, T3 t3);
}
