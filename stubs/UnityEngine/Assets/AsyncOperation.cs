// Stand-in for Unity's AsyncOperation (see README).
namespace UnityEngine
{
	public class AsyncOperation
	{
		internal volatile bool done;

		public virtual bool isDone
		{
			get { return done; }
		}
	}
}
