/*
 * Holds an ordered list of actions, each with an optional display name, and runs them one at a
 * time with a cursor that counts completed steps. Callers fill the list with Add or AddList, then
 * either step it themselves with RunStep, RunSteps or RunToEnd, or call Execute to rewind it and
 * hand it to CUProgress. The same cursor feeds the ICUProgressInfo members, so a progress display
 * reads the total, the current count and the name of the step about to run.
 */
using System;
using System.Collections.Generic;

namespace CU.Core
{
	public class CUProgressTask : ICUTask, ICUProgressInfo
	{
		string myName;

		public CUProgressTask(string name = null)
		{
			myName = name;
			myNextIndex = 0;
		}

		public void Clear()
		{ 
			myActions.Clear();
			myActionNames.Clear();
			myNextIndex = 0;
		}

		public void Add(Action action, string actionName)
		{ 
			myActions.Add(action);
			myActionNames.Add(actionName);
		}

		public void Add(ICUAction action, string actionName)
		{ 
			Add(action.Execute, actionName);
		}

		/// <summary>
		/// Flattens another task by copying each of its actions with its name prefixed by the task
		/// name, e.g. task "Load" with action "Read" gives "Load.Read"; the other task's cursor is
		/// ignored.
		/// </summary>
		public void Add(CUProgressTask task)
		{
			string taskName = task.Name;

			for (int i = 0; i < task.TotalCount; i++)
			{
				Action action = task.GetActionAt(i);
				string actionName = task.GetActionNameAt(i);
				string actionFullName = safeJoin(taskName, actionName);

				Add(action, actionFullName);
			}
		}

		public void AddList(IEnumerable<Action> actions)
		{
			string taskName = null;

			foreach (Action action in actions)
				Add(action, taskName);
		}

		public void AddList(params Action[] actions) {
			AddList(actions as IEnumerable<Action>); 
		}

		public void AddList(IEnumerable<CUProgressTask> tasks)
		{
			foreach (CUProgressTask task in tasks)
				Add(task);
		}

		public void AddList(params CUProgressTask[] tasks){
			AddList(tasks as IEnumerable<CUProgressTask>); 
		}

		public int TotalCount
		{
			get { return myActions.Count; }
		}

		public int CompletedCount
		{
			get { return myNextIndex; }
		}

		public bool IsCompleted
		{
			get { return myNextIndex >= myActions.Count; }
		}

		public string Name
		{
			get { return myName; }
		}

		public string GetActionNameAt(int index)
		{
			return myActionNames[index];
		}

		public Action GetActionAt(int index)
		{
			return myActions[index];
		}

		public string GetSafeActionNameAt(int index)
		{
			// Unnamed steps get a generated label from the zero-based index, e.g. index 2 of 5
			// gives "Step 2 of 5".
			return 
				GetActionNameAt(index)
				?? defaultName(index, TotalCount);
		}

		public void Reset()
		{ 
			myNextIndex = 0; 
		}

		public bool RunStep()
		{
			if (IsCompleted)
				return false;

			// The cursor moves before the action runs, so an action that throws still counts as
			// done and the next call goes on with the following step; null actions are skipped.
			Action action = myActions[myNextIndex++];
			action?.Invoke();
			return !IsCompleted;
		}

		public bool RunSteps(int toutMs)
		{
			if (IsCompleted) return false;

			TCountdown countdown = new TCountdown(toutMs);

			while (!countdown.IsExpiredGE)
			{
				bool completed = RunStep();
				
				if (!completed)
					return false;
			}

			return !IsCompleted;
		}

		public bool RunToEnd()
		{
			while (!IsCompleted)
				RunStep();

			// Returns false because no steps remain, matching what RunStep returns after the last
			// step.
			return false;
		}

		public void Execute()
		{
			// Rewinds first so a finished task can run again; with no UI runner set, CUProgress
			// runs it to the end on the calling thread.
			Reset();
			CUProgress.Execute(this);
		}

		private static string safeJoin(string s1, string s2)
		{
			bool isEmpty1 = string.IsNullOrWhiteSpace(s1);
			bool isEmpty2 = string.IsNullOrWhiteSpace(s2);

			if (isEmpty1 && isEmpty2)
				return null;

			if (isEmpty1)
				return s2;
			if (isEmpty2)
				return s1;

			return s1 + "." + s2;
		}

		private static string defaultName(
			int index,
			int count)
		{ 
			return $"Step {index} of {count}";
		}

		string ICUProgressInfo.Title
		{ 
			get { return myName ?? "Task Progress"; } 
		}

		int ICUProgressInfo.Total
		{
			get { return this.TotalCount; }
		}

		int ICUProgressInfo.Current
		{
			get { return this.CompletedCount; }
		}

		string ICUProgressInfo.Text
		{
			get
			{
				return IsCompleted
					? "Completed"
					: GetSafeActionNameAt(CompletedCount);
			}
		}

		List<Action> myActions = new List<Action>();
		List<string> myActionNames = new List<string>();
		int myNextIndex;
	}
}
