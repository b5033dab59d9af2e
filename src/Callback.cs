/// <summary>
/// Delegate shapes for handlers taking nothing, one argument, or an array.
/// </summary>
public delegate void Callback();
public delegate void CallbackArray<T>(T[] args);
public delegate void Callback<T>(T arg);
