/*
 * Declares a contract with one member that hides the on-screen keyboard.
 */
namespace NORROVIO.Controls
{
    public interface IKeyBoardConroller
    {
        void HideKeyBoard();
    }
}
