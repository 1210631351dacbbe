/*
 * Hook a pooled object runs before it goes back to the pool.
 */
namespace SyleRex.TG.Mediator.Pool
{
	public interface IPoolable
	{
		void BeforeReturnToPool();
	}
}
