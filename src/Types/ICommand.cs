/*
 * An undoable command with a name and description: Excute applies it, UnExcute reverses it.
 */
namespace TALDANEX.Types
{
    /// <summary>
    /// 可撤销的命令
    /// </summary>
    public interface ICommand
    {
        string Name { get; set; }
        string Description { get; set; }
        void Excute();
        void UnExcute();
    }
}
