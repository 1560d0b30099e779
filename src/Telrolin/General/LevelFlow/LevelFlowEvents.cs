using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Telrolin.General.LevelFlow
{
    /// <summary>
    /// A behaviour, that triggers unity events on LevelFlowController events.
    /// </summary>
    public class LevelFlowEvents : LevelFlowController.ListenerBehaviour
    {
        #region Nested: Callback

        /// <summary>
        /// A parameterless callback
        /// </summary>
        private delegate void Callback();

        #endregion

        #region Nested: IntegerEvent

        /// <summary>
        /// A custom unity event of an [int] argument type
        /// </summary>
        [System.Serializable]
        private class IntegerEvent : UnityEvent<int> { };

        #endregion

        #region Nested: EventOverride

        /// <summary>
        /// Override for a specific stage
        /// </summary>
        [System.Serializable]
        private class EventOverride
        {
            #region Member Fields

            /// <summary>
            /// Index to identify override with
            /// </summary>
            [Tooltip("Index to identify override with")]
            [SerializeField]
            private int index = 0;

            /// <summary>
            /// If true, the default event will be invoked as well
            /// </summary>
            [Tooltip("If true, the default event will be invoked as well")]
            [SerializeField]
            private bool invokeDefault = false;

            /// <summary>
            /// Override event (this one will alter or be invoked alongside the default one, if this override is used)
            /// </summary>
            [Tooltip("Override event (this one will alter or be invoked alongside the default one, " +
                "if this override is used)")]
            [SerializeField]
            private IntegerEvent overrideEvent;

            #endregion

            #region Properties and Events
            
            /// <summary>
            /// Index to identify override with
            /// </summary>
            public int Index
            {
                get
                {
                    return index;
                }
            }

            #endregion

            #region Public Methods
            
            /// <summary>
            /// Invoke respective events from the key
            /// </summary>
            /// <param name="defaultEvent">Default event to invoke, if invokeDefault is true</param>
            public void Invoke(Callback defaultEvent)
            {
                // The default event fires before the override event, so the override's handlers
                // run last.
                if (invokeDefault)
                    defaultEvent();

                // The override event receives its own configured index, which equals the level or
                // stage id it matched.
                overrideEvent.Invoke(index);
            }

            #endregion
        }

        #endregion

        #region Nested: LevelOverride

        /// <summary>
        /// A collection of overrides for different stage types within a level
        /// </summary>
        [System.Serializable]
        private class LevelOverride : EventOverride
        {
            #region Member Fields

            /// <summary>
            /// If true, default stage event will be invoked alongside baseStageOverride on Stage events, 
            /// unless overriden by stageOverrides
            /// </summary>
            [Tooltip("If true, default stage event will be invoked alongside baseStageOverride on Stage events, " +
                "unless overriden by stageOverrides")]
            [SerializeField]
            private bool useDefaultForStages = true;

            /// <summary>
            /// Invoked on Stage events, unless overriden by stageOverrides
            /// </summary>
            [Tooltip("Invoked on Stage events, unless overriden by stageOverrides")]
            [SerializeField]
            private IntegerEvent baseStageOverride;

            /// <summary>
            /// List of level-specific stage overrides (these take action after baseStageOverride)
            /// </summary>
            [Tooltip("List of level-specific stage overrides (these take action after baseStageOverride)")]
            [SerializeField]
            private List<EventOverride> stageOverrides;

            /// <summary>
            /// A dictionary of stage overrides
            /// </summary>
            [System.NonSerialized]
            private Dictionary<int, EventOverride> _customStages = null;

            #endregion

            #region Public Methods
            
            /// <summary>
            /// Invoke events of a specific stage
            /// </summary>
            /// <param name="stageDefault">Default event, if enabled</param>
            /// <param name="stageId">Id, passed to this event</param>
            public void InvokeStage(Callback stageDefault, int stageId)
            {
                // This default covers the stage handling for the level. It runs the global stage
                // chain if enabled, then the level's base stage event.
                Callback invoker = () =>
                {
                    if (useDefaultForStages)
                        stageDefault();
                    baseStageOverride.Invoke(stageId);
                };

                // A per-level stage override replaces or wraps the whole invoker, so it takes
                // priority over both the global stage chain and baseStageOverride.
                if (DictFromList(stageOverrides, ref _customStages, "Level Override " + Index)
                    .ContainsKey(stageId))
                    _customStages[stageId].Invoke(invoker);
                else
                    invoker();
            }

            #endregion
        }

        #endregion

        #region Member Fields

        /// <summary>
        /// Unequal level/stages must be used to invoke everything
        /// </summary>
        [Tooltip("If true, level id change and stage id change will be required to invoke all corresponding events")]
        [SerializeField]
        private bool requireChangeToInvoke = true;

        /// <summary>
        /// Invoked on Started() event
        /// </summary>
        [Tooltip("Invoked on Started() event")]
        [SerializeField]
        private UnityEvent onStarted;

        /// <summary>
        /// Invoked on Stopped() event
        /// </summary>
        [Tooltip("Invoked on Stopped() event")]
        [SerializeField]
        private UnityEvent onStopped;

        /// <summary>
        /// Invoked on Level event, unless overriden by levelOverrides 
        /// (may be invoked even if overriden, if invokeDefault is ticked)
        /// </summary>
        [Tooltip("Invoked on Level event, unless overriden by levelOverrides " +
            "(may be invoked even if overriden, if invokeDefault is ticked)")]
        [SerializeField]
        private IntegerEvent onLevel;

        /// <summary>
        /// Invoked on Stage event, unless overriden by stageOverrides or levelOverrides 
        /// (may be invoked even if overriden, if invokeDefault is ticked in both)
        /// </summary>
        [Tooltip("Invoked on Stage event, unless overriden by stageOverrides or levelOverrides " +
            "(may be invoked even if overriden, if invokeDefault is ticked in both)")]
        [SerializeField]
        private IntegerEvent onStage;

        /// <summary>
        /// For specified stages from this list, default Stage events will be overriden by the ones from here 
        /// (invokeDefault invokes both override and the original, this override happens before stageOverrides, 
        /// so this one has a lower priority)
        /// </summary>
        [Tooltip("For specified stages from this list, default Stage events will be overriden by the ones from here " +
                 "(invokeDefault invokes both override and the original, this override happens before stageOverrides, " +
                 "so this one has a lower priority)")]
        [SerializeField]
        private List<EventOverride> stageOverrides;

        /// <summary>
        /// For specified stages from this list, default Level events will be overriden by the ones from here 
        /// (invokeDefault invokes both override and the original; this override happens after stageOverrides, 
        /// so this one has a higher priority)
        /// </summary>
        [Tooltip("For specified stages from this list, default Level events will be overriden by the ones " +
            "from here (invokeDefault invokes both override and the original; this override happens after " +
            "stageOverrides, so this one has a higher priority)")]
        [SerializeField]
        private List<LevelOverride> levelOverrides;

        /// <summary>
        /// Last received LEVEL event index
        /// </summary>
        [System.NonSerialized]
        private int _level = -1;

        /// <summary>
        /// Last received STAGE event index
        /// </summary>
        [System.NonSerialized]
        private int _stage = -1;

        /// <summary>
        /// Cached dictionary of stage overrides
        /// </summary>
        [System.NonSerialized]
        private Dictionary<int, EventOverride> _stageOverrides = null;
        
        /// <summary>
        /// Cached dictionary of level overrides
        /// </summary>
        [System.NonSerialized]
        private Dictionary<int, LevelOverride> _levelOverrides = null;

        #endregion

        #region Properties and Events

        /// <inheritdoc cref="_stageOverrides"/>
        private Dictionary<int, EventOverride> StageOverrides
        {
            get
            {
                // The dictionary is rebuilt when the list length changes. An index edited in place
                // without a count change stays stale until that happens.
                return DictFromList(stageOverrides, ref _stageOverrides, "Stage Overrides");
            }
        }

        /// <inheritdoc cref="_levelOverrides"/>
        private Dictionary<int, LevelOverride> LevelOverrides
        {
            get
            {
                // The dictionary is rebuilt when the list length changes. An index edited in place
                // without a count change stays stale until that happens.
                return DictFromList(levelOverrides, ref _levelOverrides, "Level Overrides");
            }
        }

        #endregion

        #region Overrides

        /// <inheritdoc/>
        public override void Level(LevelFlowController flowController, int index, int size)
        {
            // A new level resets the stage to -1, so the first stage of the new level always
            // counts as a change, even when its index matches the last stage of the previous
            // level.
            if (_level != index)
            {
                _level = index;
                _stage = -1;
            }
            else if (requireChangeToInvoke)
                return;

            // The callback reads the field, which at this point always equals index.
            Callback basicLevelEvent = () => 
            {
                onLevel.Invoke(_level);
            };

            if (LevelOverrides.ContainsKey(_level))
                LevelOverrides[_level].Invoke(basicLevelEvent);
            else
                basicLevelEvent();
        }

        /// <inheritdoc/>
        public override void Stage(LevelFlowController flowController, int index, int levelSize)
        {
            // With requireChangeToInvoke off, a repeated stage index fires its events again.
            if (index != _stage)
                _stage = index;
            else if (requireChangeToInvoke)
                return;

            Callback baseCallback = () =>
            {
                onStage.Invoke(index);
            };

            // Order from inner to outer is onStage, then the global stage override, then the
            // level's base stage event, then the level's per-stage override. Example: level 2 has
            // an override for stage 3 with invokeDefault set, so stage 3 runs the full chain and
            // then the per-level override event.
            Callback basicStageEvent = StageOverrides.ContainsKey(index) ? () =>
            {
                StageOverrides[index].Invoke(baseCallback);
            } : baseCallback;

            // The current level comes from the last Level call. Before any Level call it is -1, so
            // only a level override keyed -1 would match.
            if (LevelOverrides.ContainsKey(_level))
                LevelOverrides[_level].InvokeStage(basicStageEvent, index);
            else
                basicStageEvent();
        }

        /// <inheritdoc/>
        public override void Started(LevelFlowController flowController)
        {
            onStarted.Invoke();
        }

        /// <inheritdoc/>
        public override void Stopped(LevelFlowController flowController)
        {
            onStopped.Invoke();
        }

        #endregion

        #region Utils

        /// <summary>
        /// Method for filling the dictionaries of type [int:IndexedType] (assuming there they don't exist)
        /// </summary>
        /// <param name="list">List to create dictionary from</param>
        /// <param name="dict">Dictionary to fall back to</param>
        /// <param name="dictName">Name of the dictinary (for debug)</param>
        /// <typeparam name="Type">Type of the list and dictionary contents</typeparam>
        /// <returns>Resulting dictionary</returns>
        private static Dictionary<int, Type> DictFromList<Type>(List<Type> list, ref Dictionary<int, Type> dict, 
            string dictName) where Type : EventOverride
        {
            // Here a count mismatch stands in for a change check. When two entries share an index,
            // the dictionary stays one entry shorter than the list, so it is rebuilt on every call
            // and logs the warning each time.
            if (dict == null || list.Count != dict.Count)
            {
                dict = new Dictionary<int, Type>();
                // The first entry with a given index wins, and later duplicates are only reported.
                for (int i = 0; i < list.Count; i++)
                    if (dict.ContainsKey(list[i].Index))
                        Debug.LogWarning("[" + dictName + "] Double override on index: " + list[i].Index + ";");
                    else
                        dict.Add(list[i].Index, list[i]);
            }
            return dict;
        }

        #endregion
    }
}
