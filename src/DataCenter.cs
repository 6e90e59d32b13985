using UnityEngine;
using Shell.Stucture;
using Shell.Service;

public class DataCenter
{
    public static string assetDownloadUrl;
    public static string roomDownloadPath;
}
