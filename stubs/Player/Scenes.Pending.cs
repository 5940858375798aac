// Scenes not built yet. Each builder removes its own lines here when its file exists.
using UnityEngine;

public static partial class Scenes
{
}
