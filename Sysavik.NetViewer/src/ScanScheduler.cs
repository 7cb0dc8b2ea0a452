using System;
using System.Collections.Generic;
using System.Threading;
using Sysavik.NetViewer.Plugins;
using Sysavik.NetViewer.Plugins.API;

/// <summary>
/// Управляет задачами опроса устройств. Запускает, останавливает, опрашивает задачи и собирает их результаты
/// </summary>
internal sealed class ScanScheduler
{
    private volatile bool isRunning;

    private volatile int generation;

    private volatile int maxConcurrency;

    private readonly Queue<ScanTarget> pending = new Queue<ScanTarget>();

    private readonly Dictionary<ScanTarget, Scanner> running = new Dictionary<ScanTarget, Scanner>();

    private volatile Dictionary<ScanTarget, ScanResult> results = new Dictionary<ScanTarget, ScanResult>();

    private readonly object syncRoot = new object();

    private readonly AutoResetEvent wakeEvent = new AutoResetEvent(false);

    /// <summary>
    /// Создает новый экземпляр класса <see cref="ScanScheduler"/>
    /// </summary>
    public ScanScheduler(int maxConcurrency)
    {
        this.maxConcurrency = maxConcurrency;
    }

    /// <summary>
    /// Задает максимальное количество параллельно выполняемых задач
    /// </summary>
    public void SetMaxConcurrency(int maxConcurrency)
    {
        bool increased = this.maxConcurrency < maxConcurrency;
        this.maxConcurrency = maxConcurrency;
        // Only an increase can let waiting targets start, so only an increase wakes the worker. A
        // decrease does not stop running scans; it only holds back new ones until running.Count
        // drops below the new limit.
        if (increased)
        {
            this.Wake();
        }
    }

    /// <summary>
    /// Ставит задачу в очередь
    /// </summary>
    public void Enqueue(ScanTarget target)
    {
        lock (this.syncRoot)
        {
            this.pending.Enqueue(target);
            this.Wake();
        }
    }

    /// <summary>
    /// Возвращает количество запланированных и выполняющихся задач
    /// </summary>
    /// <returns>Сумма количеств запланированных и выполняющихся задач</returns>
    public int GetPendingCount()
    {
        int result;
        lock (this.syncRoot)
        {
            // The count includes reserved slots whose scanner has not been created yet.
            result = this.pending.Count + this.running.Count;
        }

        return result;
    }

    /// <summary>
    /// Удаляет все запланированные задачи и очищает список результатов завершенных задач
    /// </summary>
    public void ClearPending()
    {
        lock (this.syncRoot)
        {
            this.pending.Clear();
            // Scans already in running are not cancelled. Their later results will still appear in
            // results.
            this.results.Clear();
        }
    }

    /// <summary>
    /// Возвращает список результатов выполнения задач и очищает список результатов
    /// </summary>
    /// <returns>Список результатов выполнения задач</returns>
    public Dictionary<ScanTarget, ScanResult> TakeResults()
    {
        Dictionary<ScanTarget, ScanResult> result;

        lock (this.syncRoot)
        {
            // The dictionary is swapped rather than copied. The caller gets sole use of the
            // returned instance, and later results go into the new one.
            result = this.results;
            this.results = new Dictionary<ScanTarget, ScanResult>();
        }

        return result;
    }

    /// <summary>
    /// Запускает задачи
    /// </summary>
    public void Start()
    {
        lock (this.syncRoot)
        {
            // A second Start call while running does nothing, so at most one worker loop is
            // started per Start/Stop cycle. Each loop has its own generation, so a loop that has
            // not yet seen a Stop ends once a later Start begins a new one.
            if (!this.isRunning)
            {
                this.isRunning = true;
                int current = ++this.generation;
                ThreadPool.QueueUserWorkItem(state =>
                    {
                        int runningCount;
                        while (true)
                        {
                            lock (this.syncRoot)
                            {
                                runningCount = this.running.Count;
                            }

                            // While scans are active, the worker wakes at least every 500 ms so
                            // they keep getting ticked. When nothing is running, it sleeps until
                            // Wake is called.
                            if (runningCount > 0)
                            {
                                this.wakeEvent.WaitOne(500);
                            }
                            else
                            {
                                this.wakeEvent.WaitOne();
                            }

                            ScanTarget target;
                            // This inner loop keeps starting queued targets until the queue is
                            // empty or the limit is reached. Because of it, several Wake calls
                            // that collapse into one AutoResetEvent signal still start every
                            // queued target.
                            while (true)
                            {
                                target = null;
                                lock (this.syncRoot)
                                {
                                    // The flag is read under the lock on every pass, so the worker
                                    // exits soon after Stop. Scans still in running are left there
                                    // and are no longer ticked by this worker.
                                    if (!this.isRunning || this.generation != current)
                                    {
                                        return;
                                    }

                                    if (this.running.Count < this.maxConcurrency)
                                    {
                                        target = this.DequeueNext();
                                    }
                                }

                                if (target == null)
                                {
                                    break;
                                }

                                var info = target.Info;
                                Plugin plugin = info.FindPlugin();
                                if (plugin == null)
                                {
                                    var message =
                                        string.Format(
                                            StringTable.Get(-1536232101),
                                            info.GetPluginId());
                                    // When the plugin is missing, the completion handler is called
                                    // directly with a null scanner. It frees the slot reserved by
                                    // DequeueNext and records the error as the target's result.
                                    this.OnScanCompleted(null, ScanResult.Error(11, message), target);
                                }
                                else
                                {
                                    try
                                    {
                                        Scanner scanner = plugin.CreateScanner(
                                            target.Host,
                                            Login.Empty,
                                            null,
                                            info.GetParameters(),
                                            this.OnScanCompleted,
                                            target);
                                        lock (this.syncRoot)
                                        {
                                            // This runs before BeginScan. If the scan completed during
                                            // BeginScan, OnScanCompleted would remove the entry first
                                            // and this assignment would put a finished scanner back
                                            // into running.
                                            this.running[target] = scanner;
                                        }

                                        scanner.BeginScan();
                                    }
                                    catch (Exception ex)
                                    {
                                        // A plug-in that fails to make or begin its scan frees the
                                        // slot and gives the target an error result.
                                        this.OnScanCompleted(null, ScanResult.Error(0, ex.Message), target);
                                    }
                                }
                            }

                            List<Scanner> scanners;
                            lock (this.syncRoot)
                            {
                                // Scanners are copied so Tick runs outside the lock. A Tick may
                                // end in OnScanCompleted, which takes the lock and removes the
                                // scanner from running.
                                scanners = new List<Scanner>(this.running.Values);
                            }

                            foreach (Scanner scanner in scanners)
                            {
                                if (scanner != null)
                                {
                                    scanner.Tick();
                                }
                            }
                        }
                    });
            }
        }
    }

    /// <summary>
    /// Останавливает задачи
    /// </summary>
    public void Stop()
    {
        lock (this.syncRoot)
        {
            this.isRunning = false;
            this.Wake();
        }
    }

    /// <summary>
    /// Пробуждает поток обработки задач
    /// </summary>
    private void Wake()
    {
        this.wakeEvent.Set();
    }

    /// <summary>
    /// Возвращает следующую задачу из очереди
    /// </summary>
    /// <returns>Следующая задача</returns>
    private ScanTarget DequeueNext()
    {
        if (this.pending.Count > 0)
        {
            ScanTarget target = this.pending.Dequeue();
            // A null placeholder reserves the slot, so running.Count counts this target against
            // maxConcurrency before its scanner exists. The tick loop skips null entries for this
            // reason.
            this.running.Add(target, null);
            return target;
        }

        return null;
    }

    /// <summary>
    /// Вызывается когда задача завершилась
    /// </summary>
    /// <param name="scanner">Сканер запускавший задачу</param>
    /// <param name="result">Результат выполнения задачи</param>
    /// <param name="state">Описание задачи</param>
    private void OnScanCompleted(Scanner scanner, ScanResult result, object state)
    {
        ScanTarget target = (ScanTarget)state;
        lock (this.syncRoot)
        {
            this.running.Remove(target);
            // A result arriving after Stop still frees its slot, but the result is discarded.
            if (this.isRunning)
            {
                this.results[target] = result;
                // A finished scan frees a slot, so the worker is woken to start the next queued
                // target.
                this.Wake();
            }
        }
    }
}
