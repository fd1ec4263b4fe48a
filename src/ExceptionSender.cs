using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Queues exceptions and rethrows each unique one from Update so Unity reports it, then removes
/// itself.
/// </summary>
public class ExceptionSender : MonoBehaviour
{

	Queue<System.Exception>	_exceptions = new Queue<System.Exception>();
	static List<int>		sSentMessagesHashes;


	// Queue for sending on the next update
	public void Send( System.Exception ex )
	{
		_exceptions.Enqueue( ex );
	}

	// Handle unique
	void ThrowIfUnique( System.Exception ex )
	{
		// complex one, make sure this class is scene safe, for onapplicationquit
		if ( sSentMessagesHashes == null )
		{
			sSentMessagesHashes = new List<int>();
		}

		// Unique string check
		int hash = ex.ToString().GetHashCode();

		if ( sSentMessagesHashes.Contains( hash ) == false )
		{
			sSentMessagesHashes.Add( hash );

			// Gaureenteed unique, do actual send now
			throw ex;
		}
	}

	void Update()
	{
		while ( _exceptions.Count > 0 )
		{
			System.Exception ex = _exceptions.Dequeue();

			// A throw ends this Update, so the remaining queued entries are handled on later
			// frames. Destroy runs only in a frame that empties the queue without throwing.
			ThrowIfUnique(ex);
		}

		if ( _exceptions.Count <= 0 )
		{
			// we rely on not sticking around to run when unwanted
			Destroy(this);
		}
	}
}
