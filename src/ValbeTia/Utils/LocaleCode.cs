/*
 * Lists the two locale codes, EN as 0 and CN as 1.
 */
using System; using System.Collections; using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Utils
{
    public enum LocaleCode
    {
        EN,
        CN
    }
}
