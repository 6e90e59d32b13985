using System.Collections;
using UnityEngine;

namespace ValbeTia.SlotMachine.Game
{
    /// <summary>
    /// This class acts as an additional layer inheriting from SM_BaseBonusManager to support the new bonus game framework based on v2.
    /// The OnEnter and OnExit will be supported by the framework instead of EnterBonusMode and ExitBonusMode
    /// All new games that are following the latest framework should inherit this class instead of SM_BaseBonusManager directly.
    /// </summary>
    public abstract class BaseBonusGameV2 : SM_BaseBonusManager
    {
	    /// <summary>
	    /// Protected because the class is abstract.
	    /// </summary>
	    protected BaseBonusGameV2()
	    {
	    }

	    #region Public APIs
	    /// <summary>
	    /// Unity Awake
	    /// </summary>
	    protected virtual void Awake()
	    {
		    
	    }
		
	    /// <summary>
	    /// Enter the bonus mode. This is called by the framework whenever there's a request to enter the bonus game
	    /// </summary>
	    public abstract void OnEnter();

		/// <summary>
		/// Exit the bonus mode. This is called by the framework whenever there's a request to exit the bonus game
		/// </summary>
	    public abstract void OnExit();	
	    #endregion

	    #region Internal APIs
	    /// <summary>
	    /// Empty implementation for backward compatibility, use <see cref="OnEnter"/> instead.
	    /// </summary>
	    /// <returns>Nothing</returns>
	    [System.Obsolete("Enter Bonus Mode is outdated for v2 framework, kindly refer to OnEnter.")]
        public override IEnumerator EnterBonusMode()
        {
		    yield return null;
        }

	    /// <summary>
	    /// Empty implementation for backward compatibility, use <see cref="OnExit"/> instead.
	    /// </summary>
		[System.Obsolete("Exit BonusMode is outdated for v2 framework, kindly refer to OnExit.")]
		public override void ExitBonusMode()
        {
			
		}

	    /// <summary>
	    /// Routes collection through the base EndBonusGame. V2 games call this instead of ending
	    /// the bonus themselves.
	    /// </summary>
	    public void CollectBonus()
	    {
		    base.EndBonusGame();
	    }

	    /// <summary>
	    /// Intentionally empty. Subclasses override it to react when collection completes.
	    /// </summary>
	    protected override void OnCollectBonusCompleted()
        {

        }

        #endregion
    }
}
