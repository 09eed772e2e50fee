/*
 * Contract for requesting permissions, returning Xamarin.Essentials PermissionStatus.
 */
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace RenraRix{
    public interface IPermissionService
    {
        Task<PermissionStatus> RequestPermissionsAsync();
    }
}
