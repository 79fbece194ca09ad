/*
 * Shows one catalog monster as a live model in a carousel slot. View loads the mesh prefab named
 * after this object, places a copy under the given parent, tints it white when unlocked or grey
 * when locked, and tells PreviewManager whether to offer play or buy. Each preview keeps at most
 * one model; View and DeleteView destroy the previous one first.
 */
using UnityEngine;

public class Preview : MonoBehaviour {

    public string monsterName;

    // Private variables
    private MonsterMesh monsterMesh;
    private SkinnedMeshRenderer monsterRenderer;
    private MonsterMesh instance;
    private bool unlocked;
    //--------------------------------

    private void Load() {

        // The mesh prefab is found by this object's own name, so preview and mesh prefabs must
        // share a name.
        GameObject mesh = Resources.Load<GameObject>("Monsters/Meshes/" + gameObject.name);

        if (mesh) {
            this.monsterMesh = mesh.GetComponent<MonsterMesh>();
        } else {
            Debug.LogError("Something went wrong for " + gameObject.name);
        }
    }

    /// <summary>
    /// Loads the data.
    /// </summary>
    private void LoadData() {
        var item = CatalogManager.instance.hash[gameObject.name];
        // Pushes the lock state into the shared PreviewManager buttons; every View repeats this,
        // so the last preview viewed decides what the buttons show.
        unlocked = CatalogManager.instance.unlocked.Contains(gameObject.name);

        if (unlocked) {
            PreviewManager.instance.SetUnlocked(item);
        } else {
            PreviewManager.instance.SetLocked(item);
        }
    }

    public void ShakeEffect(float amount) {
    }

    public void SetUnlockedMonsterMaterial() {
        if (monsterRenderer != null) {
            monsterRenderer.material.color = Color.white;
        }
    }

    public void View(Transform parent) {

        // DestroyImmediate removes the old model in the same frame, so repeated View calls never
        // leave two models under a slot.
        if (instance) {
            DestroyImmediate(instance.gameObject);
        }

        // The mesh prefab is loaded once and cached for later views.
        if (!monsterMesh) {
            Load();
        }

        LoadData();

        instance = Instantiate(this.monsterMesh);
        monsterRenderer = instance.GetComponentInChildren<SkinnedMeshRenderer>();

        if (CatalogManager.instance.unlocked.Contains(gameObject.name)) {
            monsterRenderer.material.color = Color.white;
        } else {
            monsterRenderer.material.color = new Color(0.5882353f, 0.5882353f, 0.5882353f);
        }

        Transform t = instance.transform;

        t.parent = parent;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        // Assigning parent keeps world scale, so local scale is reset to the prefab's own value.
        t.localScale = monsterMesh.transform.localScale;

        instance.animator.SetBool("Preview", true);

        // Layers are per object and not inherited, so the UI layer is applied to the model and to
        // every descendant.
        SetLayerOnAllRecursive(t, LayerMask.NameToLayer("UI"));
    }

    static void SetLayerOnAllRecursive(Transform root, int layer) {
        root.gameObject.layer = layer;
        foreach (Transform child in root) { SetLayerOnAllRecursive(child, layer); }
    }

    public void DeleteView() {
        if (instance) {
            DestroyImmediate(instance.gameObject);
        }
    }
}
