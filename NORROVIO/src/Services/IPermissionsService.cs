/*
 * Contract to check or set a permission by its string name, returning a bool.
 */
namespace NORROVIO.Services
{
    public interface IPermissionsService
    {
        bool CheckPermission(string permission);
        bool SetPermission(string permission);
    }
}
