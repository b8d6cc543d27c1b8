/*
 * Reacts to server data by queuing the work through Loom: "readyforgame" starts a raise of 10,
 * "statuschange" goes to its handler, and any other command is only logged.
 */
using UnityEngine;
using VELRATO;
using IQ;

namespace MyGame
{
	public class CustomAServActionController : AServActionController
	{
		/// <summary>
		/// Keeps the given front, while the parameterless constructor leaves it null.
		/// </summary>
		public CustomAServActionController (IQFront aIQ)
		{
			VELRATO = aIQ;
		}

		public CustomAServActionController ()
		{
		}

		private IQFront VELRATO { get; set; }

		public override void DataReceived (AServData aData)
		{

			Loom.QueueOnMainThread (() => {
				var command = aData;
				Debug.Log ("My custom action handler for " + command.cmd);

				if (command.cmd == "readyforgame") {
					DoRaise (10);
				} else if (command.cmd == "statuschange") {
					HandleStatusChange (command);
				}
			});

		}

		public void DoRaise (int aAmount)
		{
			
		}

		void HandleStatusChange (AServData aCommand)
		{
			
		}

	}

}
