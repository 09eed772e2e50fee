/*
 * Result types for creating a group play manager: a result string and the manager's identifier,
 * wrapped under GroupPlayManager_V1.
 */
using RenraRix.Common;

namespace RenraRix.Common
{
    public class CreateGroupPlayManagerResult
    {
        public string Result { get; set; }

        public string GroupPlayManagerID { get; set; }
    }

    public class ReturnGPResult 
    {
        public CreateGroupPlayManagerResult GroupPlayManager_V1 { get; set; }
    }
}
