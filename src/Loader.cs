using UnityEngine;

public class Loader : Singleton<Loader> {

    /// <summary>
    /// True until the first Play: the game opens on the main menu. After that a reload of the
    /// scene starts the run at once.
    /// </summary>
    public static bool manualStart = true;

    public void FinishLoad() {
        manualStart = false;
    }
}
