/*
 * Abstract base for a unit that can register, check and clear itself in the registry and log its
 * state. Subclasses supply the files, registration and logging, while this class builds status
 * text and the clear-then-register update sequence on top of them.
 */
using System;
using Microsoft.Win32;
using ACU = CU;

namespace CU.RegUtil
{
    public abstract class TRegUnit: IRegUnit
    {
        /// <summary>
        /// Shared by every unit; GetCmdLineRoot pairs it with the X6432 view.
        /// </summary>
        public static TRegHive CmdLineHive;

        private string myName;
        private string myType;

        public abstract string[] FileNames { get; }

        public abstract bool Register();
        public abstract bool IsRegistered();
        public abstract bool IsRegisteredLM();
        public abstract bool Clear();
        public abstract bool CanUpdate();

        public abstract void LogInfo();
        public abstract void LogFiles();
        public abstract void LogRegistry();

        public TRegUnit(string name, string type)
        {
            myName = name;
            myType = type;
        }

        public string Name { get { return myName; } }
        public string Type { get { return myType; } }
        public string DevDir { get; protected set; }

        public static TRegRoot GetCmdLineRoot()
        {
            return new TRegRoot(CmdLineHive, TRegView.X6432);
        }

        /// <summary>
        /// Nothing runs when CanUpdate is false. Clear's result is ignored, so Register runs even
        /// after a failed clear, and its result is returned.
        /// </summary>
        public bool Update()
        {
            if (!CanUpdate())
                return false;

            Clear();
            return Register();
        }
        public string StrStatus
        {
            get
            {
                if (!IsRegistered())
                    return "Missing";

                return "OK";
            }
        }
        /// <summary>
        /// Example: a unit named "X" that is not registered gives "X =&gt; Missing".
        /// </summary>
        public string StatusLine
        {
            get
            {
                return Name + " => " + StrStatus;
            }
        }
        public void LogStatus()
        {
            ACU.Logger.Log.Write(StatusLine);
        }
        /// <summary>
        /// A unit is not runnable unless a subclass overrides both members.
        /// </summary>
        public virtual bool IsRunnable { get { return false; } }
        public virtual bool Run() { return false; }
    }
}
