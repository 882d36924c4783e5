/*
 * Holds an ordered set of initialization stages under generated ids, runs their Init in that
 * order, and later runs Deinit on the stages that completed, newest first. Stages can be added,
 * removed and reordered only before RunInit. RunInit moves the state to AfterInit and RunDeinit
 * moves it back to BeforeInit, so the two calls must alternate. _sortedIds fixes the run order and
 * _idToStageMap resolves each id to its stage. Every public member takes the same instance lock,
 * and each stage's start, finish, failure and progress are reported through events raised while
 * that lock is held.
 */
using System;
using System.Collections.Generic;
using Ralranor.Log;
using System.ComponentModel;
using Ralranor.Infrastructure;

namespace Ralranor.Initialization
{
    public class MultipleStagesInitializer
    {
        private enum InitializerState
        {
            BeforeInit = 0,
            AfterInit = 1
        }

        /// <summary>
        /// Shared by all public members. Contains takes it again from inside locked methods, which
        /// works because a C# lock can be re-entered by the thread that holds it.
        /// </summary>
        private readonly object _instanceLock = new object();
        private readonly ILogger _logger;
        /// <summary>
        /// Run order of stage ids. Add, Remove and InsertBefore change this list and _idToStageMap
        /// together, so every id in one is also in the other.
        /// </summary>
        private readonly List<int> _sortedIds;
        /// <summary>
        /// Filled by RunInit at index 0, so the list ends in reverse init order and RunDeinit walks
        /// it newest first.
        /// </summary>
        private readonly List<IInitializationStage> _initializedStages;
        private readonly Dictionary<int, IInitializationStage> _idToStageMap;
        /// <summary>
        /// Ids start at 1 and are not reused, because Remove never lowers this counter.
        /// </summary>
        private int _lastId;
        private InitializerState _state;

        public MultipleStagesInitializer(ILogger logger)
        {
            // A null logger is replaced by a LogNull instance, so _logger is never null in later
            // calls.
            _logger = logger ?? new LogNull();
            _sortedIds = new List<int>();
            _initializedStages = new List<IInitializationStage>();
            _idToStageMap = new Dictionary<int, IInitializationStage>();
        }

        private int GetNextId()
        {
            _lastId++;
            return _lastId;
        }

        private void VerifyStageWithIdExists(int id)
        {
            if (!Contains(id))
                throw new ArgumentException(
                        string.Format("Keine Initialisierungsphase mit Id <{0}> vorhaden", id));
        }

        /// <summary>
        /// The guard requires BeforeInit. A non-critical stage that fails is logged and reported,
        /// and the loop goes on to the next stage.
        /// </summary>
        public void RunInit()
        {
            lock (_instanceLock)
            {
                Ensure.Initialized(_state == InitializerState.BeforeInit,
                    "Initialisierung bereits durchgeführt");

                // RunDeinit does not clear this list, so without this step stages from an earlier
                // run would be deinitialized again.
                _initializedStages.Clear();

                // The state is set before any stage runs. If a critical stage throws, the
                // initializer stays in AfterInit, and RunDeinit can still undo the stages that
                // finished.
                _state = InitializerState.AfterInit;

                _sortedIds.ForEach(stageId =>
                {
                    bool removeStageFromInitializedStages = false;
                    IInitializationStage stage = _idToStageMap[stageId];
                    // The callback forwards a stage's progress reports as this initializer's
                    // ProgressChanged. The stage can also set Cancel here, which is read after
                    // Init.
                    var eventArgs = 
                        new InitializationStageEventArgs((sender, e) =>
                            ProgressChanged.Call(
                                this, new ProgressChangedEventArgs(e.ProgressPercentage, e.UserState)));

                    try
                    {
                        // Integer percentages. With 4 stages, the stage at index 2 gets 2*100/4 =
                        // 50 before and 3*100/4 = 75 after.
                        var progressBefore = _sortedIds.IndexOf(stageId) * 100 / _sortedIds.Count;
                        var progressAfter = (_sortedIds.IndexOf(stageId) + 1) * 100 / _sortedIds.Count;

                        StageInitializationStarting.Call(this,
                            new MultipleStagesInitializationEventArgs(stage, progressBefore));

                        // This adds the handlers subscribed to this initializer at this moment
                        // straight to the stage's event. The finally block removes them again even
                        // when Init throws.
                        stage.ProgressChanged += ProgressChanged;
                        stage.Init(eventArgs);

                        StageInitializationFinished.Call(this,
                            new MultipleStagesInitializationEventArgs(stage, progressAfter));
                    }
                    catch (Exception ex)
                    {
                        _logger.AddFormat(LogLevel.Error,
                                "Ausnahme bei Phase <{0}>: {1}",
                                "MultipleStagesInitializer.RunInit",
                                stage.InitDescription ?? "unbekannt",
                                ex);

                        // A failed stage is kept for Deinit only when it asks for it. Setting the
                        // flag here stops a failed stage being added below.
                        if (stage.DeinitRequiredAfterInitFailed)
                        {
                            _initializedStages.Insert(0, stage);
                        }
                        removeStageFromInitializedStages = true;

                        // A stage that set Cancel gets no failure event, because the cancellation
                        // exception thrown below reports it instead.
                        if (!eventArgs.Cancel)
                        {
                            StageInitializationFailed.Call(this,
                                new MultipleStagesInitializationFailureEventArgs(stage, ex));
                        }

                        // The rethrow ends RunInit, and later stages never run. It happens before
                        // the Cancel check, so the original exception is the one that propagates.
                        if (stage.IsCritical)
                            throw;
                    }
                    finally
                    {
                        stage.ProgressChanged -= ProgressChanged;
                    }

                    // This also holds for an Init that succeeded but set Cancel. The throw comes
                    // before the insert, so such a stage is not deinitialized.
                    if (eventArgs.Cancel)
                        throw new InitializationStageCanceledException(stage.InitDescription);

                    // Only a stage whose Init did not fail is added here.
                    if (!removeStageFromInitializedStages)
                        _initializedStages.Insert(0, stage);
                });
            }
        }

        public event EventHandler<MultipleStagesInitializationEventArgs> StageInitializationStarting;
        public event EventHandler<MultipleStagesInitializationFailureEventArgs> StageInitializationFailed;
        public event EventHandler<MultipleStagesInitializationEventArgs> StageInitializationFinished;

        /// <summary>
        /// The guard requires AfterInit. Failures are logged and reported but never stop the loop,
        /// so every collected stage gets its Deinit call.
        /// </summary>
        public void RunDeinit()
        {
            lock (_instanceLock)
            {
                Ensure.Initialized(_state == InitializerState.AfterInit,
                    "Initialisierung noch nicht durchgeführt");

                _state = InitializerState.BeforeInit;

                _initializedStages.ForEach(stage =>
                {
                    try
                    {
                        // The same value goes to the starting and finished events. With 4 stages,
                        // index 1 gives 25. An empty list runs no iteration, so there is no
                        // division by zero.
                        var progress = _initializedStages.IndexOf(stage) * 100 / _initializedStages.Count;
                        var eventArgs = new DeinitializationStageEventArgs((sender, e) =>
                                ProgressChanged.Call(this, 
                                    new ProgressChangedEventArgs(e.ProgressPercentage, e.UserState)));
                        
                        StageDeinitializationStarting.Call(this,
                            new MultipleStagesInitializationEventArgs(stage, progress));

                        stage.Deinit(eventArgs);

                        StageDeinitializationFinished.Call(this,
                            new MultipleStagesInitializationEventArgs(stage, progress));
                    }
                    catch (Exception ex)
                    {
                        _logger.AddFormat(LogLevel.Error,
                                "Ausnahme bei Phase <{0}>: {1}",
                                "MultipleStagesInitializer.RunDeinit",
                                stage.DeinitDescription ?? "unbekannt",
                                ex);

                        StageDeinitializationFailed.Call(this,
                            new MultipleStagesInitializationFailureEventArgs(stage, ex));
                    }
                });
            }
        }

        /// <summary>
        /// Appends the stage to the end of the run order. The state guard runs before the null
        /// check. The same stage object can be added twice under two ids, and it then runs twice.
        /// </summary>
        public int Add(IInitializationStage stage)
        {
            lock (_instanceLock)
            {
                Ensure.Initialized(_state == InitializerState.BeforeInit,
                    "Initialisierung bereits durchgeführt");

                Ensure.ArgumentNotNull(stage, "stage");

                var id = GetNextId();
                _idToStageMap.Add(id, stage);
                _sortedIds.Add(id);
                return id;
            }
        }

        /// <summary>
        /// Unlike the move methods, an unknown id returns false instead of reaching
        /// VerifyStageWithIdExists.
        /// </summary>
        public bool Remove(int id)
        {
            lock (_instanceLock)
            {
                Ensure.Initialized(_state == InitializerState.BeforeInit,
                    "Initialisierung bereits durchgeführt");

                if (!Contains(id))
                    return false;

                _idToStageMap.Remove(id);
                _sortedIds.Remove(id);

                return true;
            }
        }

        /// <summary>
        /// Example: with order [1,2,3], InsertBefore(2, s) gives s id 4 and the order becomes
        /// [1,4,2,3].
        /// </summary>
        public int InsertBefore(int id, IInitializationStage stage)
        {
            lock (_instanceLock)
            {
                Ensure.Initialized(_state == InitializerState.BeforeInit,
                    "Initialisierung bereits durchgeführt");

                Ensure.ArgumentNotNull(stage, "stage");
                VerifyStageWithIdExists(id);

                var mynewId = GetNextId();
                _sortedIds.Insert(_sortedIds.IndexOf(id), mynewId);
                _idToStageMap.Add(mynewId, stage);
                return mynewId;
            }
        }

        /// <summary>
        /// The id is removed before idBefore's index is looked up, because the removal can shift
        /// it. Example: [1,2,3,4] with MoveBefore(4,1) becomes [2,3,4], then 1 goes in at index 2,
        /// giving [2,3,1,4].
        /// </summary>
        public void MoveBefore(int idBefore, int id)
        {
            lock (_instanceLock)
            {
                Ensure.Initialized(_state == InitializerState.BeforeInit,
                    "Initialisierung bereits durchgeführt");

                if (idBefore == id)
                    throw new ArgumentException("Die übergebenen IDs sind identisch!");

                VerifyStageWithIdExists(idBefore);
                VerifyStageWithIdExists(id);

                _sortedIds.Remove(id);
                var newIdBefore = _sortedIds.IndexOf(idBefore);
                _sortedIds.Insert(newIdBefore, id);
            }
        }

        /// <summary>
        /// Example: [1,2,3] with MoveAfter(3,1) becomes [2,3]. The new index 2 equals Count, so the
        /// id is appended, giving [2,3,1].
        /// </summary>
        public void MoveAfter(int idAfter, int id)
        {
            lock (_instanceLock)
            {
                Ensure.Initialized(_state == InitializerState.BeforeInit,
                    "Initialisierung bereits durchgeführt");

                if (idAfter == id)
                    throw new ArgumentException("Die übergebenen IDs sind identisch!");

                VerifyStageWithIdExists(idAfter);
                VerifyStageWithIdExists(id);

                _sortedIds.Remove(id);
                var newindex = _sortedIds.IndexOf(idAfter) + 1;
                if (newindex < _sortedIds.Count)
                    _sortedIds.Insert(newindex, id);
                else
                    _sortedIds.Add(id);
            }
        }

        public void MoveToEnd(int id)
        {
            lock (_instanceLock)
            {
                Ensure.Initialized(_state == InitializerState.BeforeInit,
                    "Initialisierung bereits durchgeführt");

                VerifyStageWithIdExists(id);

                _sortedIds.Remove(id);
                _sortedIds.Add(id);
            }
        }

        /// <summary>
        /// True only when the id is in both the order list and the map.
        /// </summary>
        public bool Contains(int id)
        {
            lock (_instanceLock)
                return _sortedIds.Contains(id) && _idToStageMap.ContainsKey(id);
        }

        public event EventHandler<MultipleStagesInitializationEventArgs> StageDeinitializationStarting;
        public event EventHandler<MultipleStagesInitializationFailureEventArgs> StageDeinitializationFailed;
        public event EventHandler<MultipleStagesInitializationEventArgs> StageDeinitializationFinished;
        /// <summary>
        /// Raised through each stage's progress callback, and also attached directly to each
        /// stage's own ProgressChanged while its Init runs.
        /// </summary>
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
    }
}
