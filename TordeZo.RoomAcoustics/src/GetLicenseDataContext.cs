/*
 * A bindable data context whose link-click action passes the Url_GetLicense resource string to
 * Process.Start.
 */
using System.Diagnostics;

using TordeZo.RoomAcoustics.Core.Mvvm;

using TordeZo.RoomAcoustics.Properties;

namespace TordeZo.RoomAcoustics
{
    public class GetLicenseDataContext : BindableBase
    {        
        public void LinkClick()
        {
            System.Diagnostics.Process.Start(Resources.Url_GetLicense);
        }
    }
}
