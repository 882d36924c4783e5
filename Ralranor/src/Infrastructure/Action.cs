/*
 * Declares void delegate types named A that take zero to four generically typed arguments.
 */
namespace Ralranor.Infrastructure
{
  public delegate void A();

  public delegate void A<A1>(A1 arg1);

  public delegate void A<A1, A2>(A1 arg1, A2 arg2);

  public delegate void A<A1, A2, A3>(A1 arg1, A2 arg2, A3 arg3);

  public delegate void A<A1, A2, A3, A4>(A1 arg1, A2 arg2, A3 arg3, A4 arg4);
}
