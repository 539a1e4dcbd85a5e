// Stand-in for the Unity engine's Coroutine: a routine that runs on the frame loop. It resumes on a
// later frame according to what it yielded: null or anything else (next frame), WaitForSeconds
// (scaled time), WWW / AsyncOperation (until done), another Coroutine (until it ends); a yielded
// IEnumerator runs nested at once and the routine goes on when it ends.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Coroutine
	{
		internal readonly MonoBehaviour _owner;
		internal readonly string _name;
		private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		private object _waitFor;
		private int _waitFrame;
		private double _resumeTime;
		private bool _running;

		/// <summary>Finished or stopped.</summary>
		internal bool _done;

		internal Coroutine(MonoBehaviour pOwner, IEnumerator pRoutine, string pName)
		{
			_owner = pOwner;
			_name = pName;
			_stack.Push(pRoutine);
		}

		internal bool IsReady()
		{
			if (_done || _running || EngineHost.FrameCount <= _waitFrame)
			{
				return false;
			}
			if (_waitFor is WaitForSeconds)
			{
				return Time._time >= _resumeTime - 1e-9;
			}
			if (_waitFor is WWW www)
			{
				return www.isDone;
			}
			if (_waitFor is AsyncOperation operation)
			{
				return operation.isDone;
			}
			if (_waitFor is Coroutine other)
			{
				return other._done;
			}
			return true;
		}

		/// <summary>Runs the routine up to its next yield (or its end).</summary>
		internal void Advance()
		{
			_running = true;
			try
			{
				while (_stack.Count > 0)
				{
					IEnumerator top = _stack.Peek();
					bool more;
					try
					{
						more = top.MoveNext();
					}
					catch (System.Exception exception)
					{
						Messages.LogException(exception);
						Stop();
						return;
					}
					if (_done)
					{
						return;
					}
					if (!more)
					{
						_stack.Pop();
						continue;
					}
					object yielded = top.Current;
					if (yielded is IEnumerator nested)
					{
						_stack.Push(nested);
						continue;
					}
					_waitFor = yielded;
					_waitFrame = EngineHost.FrameCount;
					if (yielded is WaitForSeconds wait)
					{
						_resumeTime = Time._time + wait._seconds;
					}
					return;
				}
				Stop();
			}
			finally
			{
				_running = false;
			}
		}

		internal void Stop()
		{
			_done = true;
			_stack.Clear();
			_waitFor = null;
			_owner._coroutines.Remove(this);
		}
	}
}
