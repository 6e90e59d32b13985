using System;
using UnityEngine;

namespace BriveMex.Tournament
{
    /// <summary>
    /// Type of Session in TTM server, ONLY NORMAL SUPPORTED SO FAR
    /// Vip type means this session will only open to vip
    /// </summary>
    public enum TournamentSessionType
    {
        /// <summary>
        /// normal = 0 is the default session type.
        /// </summary>
        normal      = 0,
        vip         = 1,
    }

    /// <summary>
    /// based on the State in session info
    /// necessary when session has ended and not sure if this is ongoing or next
    /// </summary>
    public enum TournamentStatus
    {
        /// <summary>
        /// Undefined = 0 is the default before the session state is read.
        /// </summary>
        Undefined   = 0,
        Previous    = 1,
        Upcoming    = 2,
        Ongoing     = 3,
        Next        = 4,
    }
}
