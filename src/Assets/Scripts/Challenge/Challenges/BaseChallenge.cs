/*
 * The base for one mission. It holds the id, target and mode read from XML, while completion and
 * progress live in the player account rather than on this object. There are three modes. In
 * single-run mode one run's value must reach the target. In accumulative mode progress sums the
 * values of runs until the total reaches the target. In multisession mode the target must be
 * reached in consecutive runs, and progress counts the sessions. MissionManager calls OnRaceStart,
 * then CheckComplete on each statistics update, then OnRaceEnded. _trackingSession lets the last
 * two act only inside a started run. Subclasses supply the measured value through GetCheckValue.
 */
using System;
using System.Text;
using System.Xml.Linq;
using PrireRel.Account;
using UnityEngine;

namespace PrireRel.Challenges
{
    [Serializable]
    public class BaseChallenge
    {
        [SerializeField]
        public string type;

        [SerializeField]
        private string _id;

        /// <summary>
        /// This mirrors IsCompleted after initialisation and after each tracked check.
        /// </summary>
        [SerializeField]
        private bool completedHashedValue;

        /// <summary>
        /// Set by OnRaceStart. It is cleared by OnRaceEnded, and also when a multisession session
        /// completes in the middle of a run.
        /// </summary>
        private bool _trackingSession;

        /// <summary>
        /// Defaults to 1, but ReadAttributesFromXML sets it to -1 when the attribute is absent.
        /// Only a value above 1 counts as multisession.
        /// </summary>
        public int sessions = 1;

        public int target;
        public bool accumulative;

        private StringBuilder _stringMessageBuilder = new StringBuilder();

        [Serializable]
        public struct MissionState
        {
            static public MissionState defaultProgress = new MissionState(false, -1);

            public bool complited;
            public int progress;

            public MissionState(bool complited, int progress)
            {
                this.complited = complited;
                this.progress = progress;
            }
        }

        /// <summary>
        /// Every read and write goes through the player account. Writes replace the whole struct,
        /// which is why the Progress and IsCompleted setters copy the other field across.
        /// </summary>
        public MissionState missionState
        {
            get { return UnitySingleton<PlayerAccount>.GetOrCreateInstance.GetMissionState(this).Value; }
            set { UnitySingleton<PlayerAccount>.GetOrCreateInstance.GetMissionState(this).Value = value; }
        }

        private int Progress
        {
            get { return missionState.progress; }
            set { missionState = new MissionState(missionState.complited, value); }
        }

        public string Id
        {
            get { return _id; }
            private set { _id = value; }
        }

        public bool IsCompleted
        {
            get { return missionState.complited; }
            internal set { missionState = new MissionState(value, missionState.progress); }
        }

        /// <summary>
        /// Gives "Mission " followed by the id, so id "3" gives "Mission 3".
        /// </summary>
        public string Title
        {
            get
            {
                int missionIndex = MissionManager.GetInstance.AllChallenges.Count;
                return "Mission " + Id;
            }
        }

        internal bool CheckComplete(SessionStatistics sessionStatistics)
        {
            if (!_trackingSession)
            {
                // Outside a tracked run, the stored completion flag is returned without checking
                // statistics.
                return IsCompleted;
            }

            if (IsCompleted)
            {
                Debug.LogWarning("Challenge is already completed!");
                return true;
            }

            // This call can also advance multisession progress and end tracking for the run.
            if (CheckCompleteCondition(sessionStatistics))
            {
                Debug.Log("Mission completed " + Id);
                IsCompleted = true;
            }

            completedHashedValue = IsCompleted;
            return IsCompleted;
        }

        /// <summary>
        /// Clamping normalises progress before a run. An accumulative mission with the default
        /// progress of -1 starts at 0. A multisession mission starts at 1 and never goes above
        /// sessions.
        /// </summary>
        internal void OnRaceStart()
        {
            _trackingSession = true;
            Debug.Log("mission: on race start ");

            if (IsAccumulative)
            {
                Progress = Mathf.Clamp(Progress, 0, target);
            }
            else if (IsMultisession)
            {
                Progress = Mathf.Clamp(Progress, 1, sessions);
            }

        }

        internal void OnRaceEnded(SessionStatistics sessionStatistics)
        {
            // If CheckCompleteCondition already counted a session during the run, tracking is off
            // and nothing here counts it a second time.
            if (!_trackingSession)
            {
                return;
            }

            _trackingSession = false;
            if (IsCompleted)
            {
                Debug.Log("mission: completed on race ended");
                return;
            }
            Debug.Log("mission: on race ended ");

            if (IsAccumulative)
            {
                // Example: target 500 and stored progress 200. A run worth 180 leaves progress at
                // 380.
                Progress += GetCheckValue(sessionStatistics);
            }
            else if (IsMultisession)
            {
                int reachedValue = GetCheckValue(sessionStatistics);
                // At run end the value must be strictly above the target to count a session. A
                // shortfall resets the streak to 1.
                if (reachedValue > target)
                {
                    Debug.Log("Mission: session completed");
                    Progress++;
                }
                else
                {
                    Debug.Log("Mission: Reset sessions");
                    Progress = 1;
                }

                if (Progress >= this.sessions)
                {
                    Debug.LogError("Mission: something went wrong with session counting!");
                }
            }
        }

        /// <summary>
        /// For an accumulative mission, the live value plus stored progress is compared with the
        /// target. Multisession example with sessions 3: progress goes 1 to 2 in the first
        /// qualifying run and 2 to 3 in the second, each time ending tracking. The third qualifying
        /// run finds 3 is not below 3 and returns true.
        /// </summary>
        private bool CheckCompleteCondition(SessionStatistics sessionStatistics)
        {
            bool result = false;
            int value = GetCheckValue(sessionStatistics);
            if (IsAccumulative)
            {
                value += Progress;
            }
            if (value >= target)
            {
                if (IsMultisession && Progress < sessions)
                {
                    Debug.Log("Mission: session completed");
                    Progress++;
                    this._trackingSession = false;
                }
                else
                {
                    result = true;
                }
            }

            return result;
        }

        protected virtual int GetCheckValue(SessionStatistics sessionStatistics)
        {
            // The base has no value to measure, so every concrete challenge must override this.
            throw new NotSupportedException();
        }

        internal void InitFromXML(XElement xChallenge)
        {
            var id = xChallenge.Attribute("id");
            // An element without an id gets "-1".
            string idResult = "-1";
            if (id != null)
            {
                idResult = id.Value;
            }

            Id = idResult;
            this.completedHashedValue = IsCompleted;

            try
            {
                // An attribute that fails to parse is logged, and the fields keep the values set
                // before the failure. For example, a bad target leaves target and sessions at -1.
                ReadAttributesFromXML(xChallenge);
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
            }
        }

        protected void ReadAttributesFromXML(XElement xChallenge)
        {
            target = -1;
            sessions = -1;
            accumulative = false;

            var xTarget = xChallenge.Attribute("target");
            if (xTarget != null)
            {
                target = Int32.Parse(xTarget.Value);
            }
            else
            {
                Debug.LogError("Missing target attribute in challenge - "+ Id);
                // Without a target, the method returns with accumulative false and sessions -1, so
                // the challenge stays single-run.
                return;
            }

            var xAccumulative = xChallenge.Attribute("accumulative");
            if (xAccumulative != null)
            {
                accumulative = bool.Parse(xAccumulative.Value);
            }

            var xSessions = xChallenge.Attribute("sessions");
            if (xSessions != null)
            {
                // Sessions are read only for non-accumulative challenges, so the two modes never
                // combine.
                if (accumulative)
                {
                    Debug.LogError("Cannot have sessions attribute if accumulative!");
                }
                else
                {
                    sessions = Int32.Parse(xSessions.Value);
                }
            }
        }

        public bool IsMultisession { get { return (sessions > 1); } }

        public bool IsAccumulative { get { return accumulative; } }

        /// <summary>
        /// Reuses one builder and empties it first. An example result is "Type = coin;
        /// accumulative; progress = 200/500".
        /// </summary>
        public string GetMissionStateMessage
        {
            get
            {
                _stringMessageBuilder.Length = 0;
                _stringMessageBuilder.Capacity = 0;
                _stringMessageBuilder.Append("Type = " + type);
                if (IsAccumulative)
                {
                    _stringMessageBuilder.Append("; accumulative");
                    _stringMessageBuilder.Append("; progress = " + missionState.progress + "/" + this.target);
                }
                else if (IsMultisession)
                {
                    _stringMessageBuilder.Append("; multisession");
                    _stringMessageBuilder.Append("; progress = " + missionState.progress + "/" + this.sessions);
                    _stringMessageBuilder.Append("; target = " + target);
                }
                else
                {
                    _stringMessageBuilder.Append("; target = " + target);
                }
                return _stringMessageBuilder.ToString();
            }
        }
    }
}
