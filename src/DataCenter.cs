/*
 * Two static strings shared process-wide by any code that sets or reads them.
 */
using UnityEngine;

public class DataCenter
{
    public static string assetDownloadUrl;
    public static string roomDownloadPath;
}
