/*
 * Defines an empty disposable type; Dispose has no resources to release.
 */
using UnityEngine;
using System;

public class IAdFacade : IDisposable
{
	public void Dispose()
	{
	}
}
