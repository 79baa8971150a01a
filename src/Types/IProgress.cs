/*
 * Progress of a task: begun once, updated with a percent and message, then ended.
 */
namespace TALDANEX.Types
{
    /// <summary>
    /// 任务进度
    /// </summary>
    public interface IProgress
    {
        double Percent { get; }
        string Name { get; }
        string Message { get; }
        void ProgressBegin(string Mesg);
        void Progress(double percent, string Mesg);
        void ProgressEnd();
    }
}
