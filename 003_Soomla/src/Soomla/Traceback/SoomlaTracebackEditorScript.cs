/*
 * An empty ScriptableObject type with no fields or behavior.
 */
using UnityEngine;

namespace Soomla.Traceback
{
	public class SoomlaTracebackEditorScript : ScriptableObject
	{
	}
}
