/*
 * Tree actor with three fruit slots that ripen one at a time on a repeating 0.1 second timer. Each
 * tick grows the first growing fruit, or else the first waiting one, from a counter shared by all
 * slots; the timer stops when no fruit is left to grow. Harvesting through RipeFurit returns a
 * ripe fruit to waiting and restarts the timer, and Release must be called to take the tick off
 * TimeMgr.
 */
using System;
using System.Collections.Generic;

public class TreeActor : Actor {

    private int m_FruitMaxCount = 3;
    /// <summary>
    /// Counts up 10 per tick and resets to 0 when a fruit ripens, so the next fruit starts from
    /// zero.
    /// </summary>
    private int m_Timer;
    private bool m_Timing;

    private List<FruitData> m_FruitDatas;

    public Action<float, int> OnTreeGrowNotify;
    public Action<int> OnRipeFuritNotify;

    private int FruitMaxCount {
        get {
            return m_FruitMaxCount;
        }
    }

    public TreeTable TreeTable { get; private set;}

    public List<FruitData> FruitDatas {
        get {
            return m_FruitDatas;
        }
    }

    /// <summary>
    /// 果实数据
    /// </summary>
    public class FruitData {
        public enum GrowState {
            /// <summary>
            /// 等待
            /// </summary>
            Wait,
            /// <summary>
            /// 生长
            /// </summary>
            Grow,
            /// <summary>
            /// 成熟
            /// </summary>
            Ripe
        }

        GrowState m_State;
        float m_Progress;
        int m_Id;
        /// <summary>
        /// 当前状态
        /// </summary>
        public GrowState State { get; private set; }

        /// <summary>
        /// 生长进度
        /// </summary>
        public float Progress {
            get {
                return m_Progress;
            }
            private set {
                m_Progress = value;
                // Ripe from 0.95, not 1: with a CD of 1000, 95 ticks reach 950/1000 and ripen the
                // fruit.
                State = m_Progress >= 0.95f ? GrowState.Ripe : GrowState.Grow;
            }
        }

        public int Id {
            get {
                return m_Id;
            }
        }

        public FruitData(int id, GrowState state = GrowState.Wait) {
            m_Id = id;
            State = state;
        }

        /// <summary>
        /// 生长
        /// </summary>
        public void Grow(float value) {
            Progress = value;
        }

        /// <summary>
        /// 成熟
        /// </summary>
        public void Ripe() {
            // Harvest sends the fruit back to Wait; its Progress keeps the old value until it
            // grows again.
            State = GrowState.Wait;
        }
    }

    public TreeActor(TreeTable table, int guid) : base(table, guid) {
        TreeTable = table;
        m_FruitDatas = new List<FruitData>();

        for (int i = 0; i < FruitMaxCount; i++) {
            m_FruitDatas.Add(new FruitData(i));
        }

        // The first TakeFruits slots start ripe, so TakeFruits must not exceed the slot count. No
        // listener can be attached yet when these notifies run.
        for (int i = 0; i < TreeTable.TakeFruits; i++) {
            var data =  m_FruitDatas[i];
            data.Grow(1);
            Tools.Notify(OnTreeGrowNotify,data.Progress,data.Id);
        }

        // Starts even if every fruit is ripe; the first tick then finds nothing to grow and stops.
        StartTimer();
    }

    private void StartTimer () {
        Singleton<TimeMgr>.Instance.AddTask(0.1f, true, Timer);
        m_Timing = true;
    }

    private void Timer() {
        FruitData fruit = null;

        // Preferring Grow keeps a single fruit growing until it ripens before another leaves Wait.
        fruit = GetFruit(FruitData.GrowState.Grow);
        if(fruit == null) {
            fruit = GetFruit(FruitData.GrowState.Wait);
            if(fruit == null) {
                EndTimer();
                return;
            }
        }
        m_Timer += 10;
        fruit.Grow((float)m_Timer / (float)TreeTable.CD);
        if (fruit.State == FruitData.GrowState.Ripe) {
            m_Timer = 0;
        }
        
        Tools.Notify(OnTreeGrowNotify, fruit.Progress, fruit.Id);
    }

    private void EndTimer () {
        m_Timing = false;
        m_Timer = 0;
        Singleton<TimeMgr>.Instance.RemoveTask(Timer);
    }

    public bool CanRipe () {
        return GetFruit(FruitData.GrowState.Ripe) != null;
    }

    /// <summary>
    /// 收获
    /// </summary>
    /// <returns>是否有果实成熟并收获成功</returns>
    public bool RipeFurit () {
        // Takes the first ripe slot in list order.
        var fruit = GetFruit(FruitData.GrowState.Ripe);

        if (fruit == null) {
            return false;
        }
        fruit.Ripe();

        // The timer may have stopped when all fruits were ripe, so freeing a slot starts it again.
        if (!m_Timing) {
            StartTimer();
        }
        Tools.Notify(OnRipeFuritNotify, fruit.Id);
        return true;
    }

    private FruitData GetFruit (FruitData.GrowState state = FruitData.GrowState.Wait) {
        for (int i = 0; i < m_FruitDatas.Count; i++) {
            var fruit = m_FruitDatas[i];
            if (fruit.State == state) {
                return fruit;
            }
        }
        return null;
    }


    /// <summary>
    /// TimeMgr keeps calling Timer until it is removed here.
    /// </summary>
    public void Release () {
        OnTreeGrowNotify = null;
        OnRipeFuritNotify = null;
        EndTimer();
    }

    /// <summary>
    /// Sets every fruit to 0, which puts it in Grow rather than Wait, starts the timer again if
    /// it had stopped with every fruit ripe, then drops the grow listeners.
    /// </summary>
    public void ResetActor () {
        if (m_FruitDatas == null) {
            return;
        }
        for (int i = 0; i < m_FruitDatas.Count; i++) {
            var fruit = m_FruitDatas[i];
            fruit.Grow(0);

            Tools.Notify(OnTreeGrowNotify, fruit.Progress, fruit.Id);
        }
        if (!m_Timing) {
            StartTimer();
        }
        OnTreeGrowNotify = null;
        OnTreeGrowNotify = null;
    }
}
