using UnityEngine;

public enum Side { Left, Right }

/// <summary>
/// The climbing monster. It waits on the menu with full life; once the run starts each punch
/// climbs a floor, and its life runs down over time until it dies.
/// </summary>
public class Monster : Singleton<Monster> {

    [SerializeField]
    private Puncher m_Puncher;
    [SerializeField]
    private float m_SideOffset = 1.5f;
    [SerializeField]
    private float m_HealthLossPerSecond = 10.0f;
    [SerializeField]
    private float m_HealthPerFloor = 5.0f;
    [SerializeField]
    private float m_WarningHealth = 30.0f;
    [SerializeField]
    private int m_FloorsPerCoin = 1;

    internal int currentFloor;
    internal int m_LastCachedFloor;
    internal int m_Coins;
    internal float m_Health;
    internal bool m_Dead;
    internal bool m_NewBestScore;

    private bool m_Running;
    private bool m_Paused;
    private bool m_Warning;
    private MonsterMesh m_Mesh;

    private bool Playing {
        get { return m_Running && !m_Paused && !m_Dead && !Settings.s_Instance.m_Paused; }
    }

    /// <summary>
    /// After a reload from game over (Loader.manualStart false) the run starts at once.
    /// </summary>
    void Start() {
        m_Health = Interface.s_Instance.m_HudLifeMax;
        UseMonsterMesh(PlayerPrefs.GetString("Monster", CatalogManager.instance.catalog.items[0].id));

        if (!Loader.manualStart) {
            FirstPlay();
        }
    }

    public void FirstPlay() {
        m_Running = true;

        if (PlayerPrefs.GetInt("DidTutorial", 0) == 0) {
            Interface.s_Instance.StartTutorial();
        }
    }

    public void PauseMonster(bool paused) {
        m_Paused = paused;
    }

    /// <summary>
    /// Climbs one floor, regains life up to the maximum and earns a coin every m_FloorsPerCoin
    /// floors.
    /// </summary>
    public void Punch() {

        if (!Playing) {
            return;
        }

        m_Puncher.Punch();

        currentFloor++;
        m_LastCachedFloor = currentFloor;
        m_Health = Mathf.Min(m_Health + m_HealthPerFloor, Interface.s_Instance.m_HudLifeMax);

        if (currentFloor % m_FloorsPerCoin == 0) {
            m_Coins++;
            Interface.s_Instance.IncrementCoin();
        }

        Interface.s_Instance.UpdateCurrentFloor();
    }

    public void Swap(Side side) {

        if (!Playing) {
            return;
        }

        Vector3 position = transform.position;
        position.x = (side == Side.Left) ? -m_SideOffset : m_SideOffset;
        transform.position = position;
    }

    void Update() {

        if (!Playing) {
            return;
        }

        m_Health = Mathf.Max(m_Health - m_HealthLossPerSecond * Time.deltaTime, 0.0f);

        bool warning = m_Health < m_WarningHealth;
        if (warning != m_Warning) {
            m_Warning = warning;
            Interface.s_Instance.UpdateHeartIcon(warning);
        }

        if (m_Health <= 0.0f) {
            Kill();
        }
    }

    /// <summary>
    /// Ends the run once and saves its coins ("CoinsToDouble" is this run's, for the video
    /// reward) and the best floor.
    /// </summary>
    public void Kill() {

        if (m_Dead) {
            return;
        }

        m_Dead = true;
        m_Running = false;

        m_NewBestScore = currentFloor > PlayerPrefs.GetInt("MaxScore", 0);
        if (m_NewBestScore) {
            PlayerPrefs.SetInt("MaxScore", currentFloor);
        }

        PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins", 0) + m_Coins);
        PlayerPrefs.SetInt("CoinsToDouble", m_Coins);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Shows an instance of the named mesh prefab in place of the current one.
    /// </summary>
    public void UseMonsterMesh(string name) {

        if (m_Mesh) {
            Destroy(m_Mesh.gameObject);
        }

        m_Mesh = Instantiate(Resources.Load<GameObject>("Monsters/Meshes/" + name).GetComponent<MonsterMesh>());

        Transform t = m_Mesh.transform;
        t.parent = transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
    }
}
