/*
 * Abstract base letting derived classes report whole-number percentage progress to event
 * subscribers, plus two settable integer properties.
 */
namespace Nexus.TPI
{
	using System.Runtime.CompilerServices;

	public abstract class ThreadedProgress
	{
		public delegate void ProgressUpdate(int percentageComplete);

		private ProgressUpdate mProgressUpdate;
		public event ProgressUpdate OnProgressUpdate
		{
			// Synchronized locks the instance, so a concurrent add and remove cannot overwrite
			// each other and lose a handler.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.mProgressUpdate += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.mProgressUpdate -= value;
			}
		}

		protected void UpdateProgress(long numorator, long denominator)
		{
			double n = (double)numorator;
			double d = (double)denominator;
			// The cast truncates toward zero, so 2 of 3 gives 66.67 and is reported as 66.
			int percent = (int) ((n / d) * 100.0);
			// Read once, so a handler removed on another thread meanwhile cannot leave it null.
			ProgressUpdate progressUpdate = this.mProgressUpdate;
			if (null != progressUpdate)
			{
				progressUpdate(percent);
			}
		}

		protected void CompletedProgress()
		{
			// A 1/1 ratio reports exactly 100 through the same event path.
			this.UpdateProgress(1, 1);
		}

		int sleepInterval = 2000;
		public int SleepInterval
		{
			get { return this.sleepInterval; }
			set { this.sleepInterval = value; }
		}

		int sleepTime = 0;
		public int SleepTime
		{
			get { return this.sleepTime; }
			set { this.sleepTime = value; }
		}

	}

}
