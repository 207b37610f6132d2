/*
 * Holds the single DataRequest shared across the process; LoginWindow replaces it on each login
 * attempt.
 */
using Common;

namespace Login
{
    public class DataAccess
    {
        public static DataRequest DataRequest { get; set; }
    }
}
