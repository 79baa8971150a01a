/*
 * A task whose Start queues Execute on the thread pool and returns at once.
 */
using System.Threading;

namespace TALDANEX.Thread
{
    /// <summary>
    /// 在线程池中执行的任务
    /// </summary>
    public abstract class PooledThread
    {
        public abstract void Execute();

        public void Start()
        {
            ThreadPool.QueueUserWorkItem(delegate { Execute(); });
        }
    }
}
