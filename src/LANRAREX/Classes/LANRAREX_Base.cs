/*
 * Gives each module a setup entry point that reports its module type and whether setup succeeded;
 * a module left at the default type is refused without running Setup.
 */
using UnityEngine;
using System;
using LANRAREX.Unity;

namespace LANRAREX.Classes
{
	public abstract class LANRAREX_Base : MonoBehaviour {

        public MODULE_TYPE module_type = MODULE_TYPE.BASE;
		public void StartSetup(Action<MODULE_TYPE, bool> OnSetupComplete)
		{
			if(module_type.Equals(MODULE_TYPE.BASE))
			{
                Game.Manager.Log("Module type is BASE-type. Please explicitly specify module type");
				OnSetupComplete(module_type, false);
			}
			else
			{
				OnSetupComplete(module_type, Setup());
			}
		}
		
		/// <summary>
		/// Subclasses override this for their own setup; the default reports success, and
		/// StartSetup hands the result to the callback.
		/// </summary>
		protected virtual bool Setup()
		{
			return true;
		}
	}
}
