namespace Ralranor.Infrastructure
{
  /// <summary>
  /// Delegate types with a return value that take zero to two arguments.
  /// </summary>
  public delegate TR F<TR>();

  public delegate TR F<T, TR>(T arg);

  public delegate TR F<T1, T2, TR>(T1 arg1, T2 arg2);
}
