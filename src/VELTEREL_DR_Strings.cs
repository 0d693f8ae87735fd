/*
 * Holds the game's user-facing text as public static string fields, grouped by screen: loading,
 * track objectives, garage, drone shop, single-player results, 1v1 multiplayer, achievements and
 * popups. Callers read them through the type name with no instance, even though the class derives
 * from MonoBehaviour. Entries containing {0} or {1} are composite format templates to be filled
 * with string.Format, and some wrap the filled value in Unity rich-text color tags. The fields are
 * neither const nor readonly, so any code may overwrite them at runtime and every later read sees
 * the new text.
 */
using UnityEngine;

public class VELTEREL_DR_Strings : MonoBehaviour {

	#region Loading	
	public static string LOADING			= "Loading...";
	#endregion

	#region Tracks Info
	/// <summary>
	/// Most objective lines are plain text; only the star and respawn variants carry a {0} slot,
	/// e.g. string.Format(STAR_COLLECT_RUN_OBJECTIVE_TEXT, 20) gives "Collect 20 Stars in given
	/// time".
	/// </summary>
	public static string CHECKPOINT_OBJECTIVE_TEXT	 		= "Reach the finish line in time";
	public static string RACE_TO_FINISH						= "Race to the finish line";
	public static string SCORE_RUN_OBJECTIVE_TEXT			= "Reach the finish with Target Score";
	public static string SPEED_RUN_OBJECTIVE_TEXT			= "Stay over Target Speed for given time";
	public static string STAR_COLLECT_RUN_OBJECTIVE_TEXT	= "Collect {0} Stars in given time";
	public static string LIMITED_RESPAWN_RUN_OBJECTIVE_TEXT = "Dont crash more than {0} times";
	/// <summary>
	/// This has no placeholder and needs no count, so it reads correctly where the line above,
	/// given a limit of 0, would produce "Dont crash more than 0 times".
	/// </summary>
	public static string LIMITED_RESPAWN_RUN_ZERO_OBJECTIVE_TEXT = "Finish without crashing!";

	#endregion

	#region Race States
	public static string FINISH      					= "FINISH";
	#endregion


	#region Garage
	public static string GUEST							= "Guest";
	public static string WELCOME						= "Welcome";
	public static string SIGN_OUT						= "Sign Out";
	public static string SIGN_IN						= "Sign In";

	public static string PURCHASED						= "Purchased";
	public static string PURCHASE_FAILED				= "Purchase Failed";

	public static string TIME_PLAYED					= "Time played";
	public static string CASH_EARNED					= "Cash earned";
	public static string CASH_SPENT						= "Cash spent";
	public static string GOLD_EARNED					= "Gold earned";
	public static string GOLD_SPENT						= "Gold spent";

	public static string TOTAL_XP						= "Total XP";

	public static string BUY							= "Buy";
	public static string RECOLOR						= "Recolor";
	public static string FIT							= "Fit";

	public static string UNLOCK							= "Unlock";

	public static string REMOVE_ADS						= "Remove Ads";

	#endregion

	#region Drone

	public static string HIGHSCORE_IN_ENDLESS_MODE 		= "Highscore in Endless mode";
	public static string FULL							= "Full";

	/// <summary>
	/// The rich-text tag colors only the filled-in amount, so string.Format(CASH_REQUIRED, 250)
	/// shows a colored 250 followed by " more Cash Required!"; a label with rich text turned off
	/// would print the tags literally.
	/// </summary>
	public static string CASH_REQUIRED					= "<color=#00ff00ff>{0}</color> more Cash Required!";
	public static string GOLD_REQUIRED					= "<color=yellow>{0}</color> more Gold Required!";
	public static string UNLOCKED						= "Unlocked";


	#endregion

	#region 1 Player Results
	public static string COMPLETE_IT_WITH_SECONDS_LEFT 		= "Complete it with {0} seconds left";
	public static string LEVEL						= "Level";
	public static string TOTAL_DISTANCE				= "Total Distance";
	public static string TOTAL_CASH					= "Total Cash";
	public static string TIME_BONUS					= "Time Bonus";    
	public static string FLIP_BONUS					= "Flip Bonus";    
	public static string SPEED_BONUS				= "Speed Bonus";
	public static string NEAR_MISS_BONUS			= "Near Miss Bonus";
	public static string NEAR_MISS					= "Near Miss";      
	public static string DRONE_BONUS				= "Drone Bonus";    
	public static string BONUS						= "Bonus";
	public static string FOG_BONUS					= "Fog Bonus";
	public static string NIGHT_BONUS				= "Night Bonus";    
	public static string CASH_COLLECTED				= "Cash Collected"; 
	public static string GOLD_COLLECTED				= "Gold Collected"; 
	public static string OBJECTIVE_COMPLETE			= "Objective Complete";
	public static string OBJECTIVE_FAILED			= "Objective Failed";
	public static string CRASHED					= "Crashed";
	public static string TIME_UP					= "Time up";

	/// <summary>
	/// The trailing space is part of the text, so concatenating a number gives "Requires Level " +
	/// 5 = "Requires Level 5" with no extra separator needed.
	/// </summary>
	public static string REQUIRES_LEVEL				= "Requires Level ";
	public static string KEY						= "KEY";

	public static string DOUBLE_CASH				= "Double Cash";

	public static string GO							= "Go!";
	#endregion

	#region Multiplayer
	public static string YOU_WIN					= "You Win!";
	public static string YOU_LOSE					= "You Lose!";
	public static string ERROR						= "Error";
	public static string CONNECTION_LOST			= "Connection Lost!";
	public static string OPPONENT_DISCONNECTED		= "Opponent disconnected!";
	public static string OPPONENT_LEFT				= "Opponent left";
	public static string DNF						= "DNF";
	public static string SCORE						= "Score";
	public static string SIGN_IN_TO_GOOGLE_PLAY		= "Sign into Google Play";
	public static string BOTH_PLAYERS_NEED_TO_SELECT_DRONE_OF_SAME_CLASS = "Both players need to select drone of same class!";
	public static string OPPONENT_DOES_NOT_HAVE_ENOUGH_CASH_TO_PLAY_THIS_CLASS = "Opponent does not have enough cash to play this class!";
	public static string SEARCHING					= "Searching...";
	/// <summary>
	/// The filled value sits before the word "class", e.g. string.Format(CLASS_DRONE_REQUIRED, "B")
	/// gives "B class drone required".
	/// </summary>
	public static string CLASS_DRONE_REQUIRED		= "{0} class drone required";

    public static string CHALLENGE_RECEIVED         = "Challenge Received";
    public static string USER_HAS_CHALLENGED_YOU_FOR_A_GAME = "{0} has challenged you for a game!";
    public static string RACE_VOID = "Race void";
    public static string FEE_HAS_BEEN_RETURNED_BACK_TO_YOU = "Fee has been returned back to you";
    public static string INVITATION_SENT            = "Invitation sent";
    public static string INVITATION_FAILED          = "Invitation failed";
    public static string INVITATION_ACCEPTED        = "Invitation accepted";
    /// <summary>
    /// As with the drone shop entries, the color tag surrounds only the {0} value, and the rest of
    /// the sentence keeps the label's own color.
    /// </summary>
    public static string ATLEAST_DRONE_CLASS_REQUIRED = "Atleast <color=#00FF00FF>{0}</color> class drone required!";
    public static string YOU_HAVE_ALREADY_PURCHASED_THIS = "You have already purchased this!";
	public static string RTM_WINS                   = "1v1 wins";
	public static string RTM_LOSSES                 = "1v1 losses";
	public static string RTM_MAX_WIN_STREAK         = "1v1 best win streak";
    public static string RTM_REMATCH_REQUEST_SENT = "Rematch request sent";
    #endregion

    #region Achievement Description
    public static string WIN_RTM_GAMES = "Win {0} games in 1v1";
    public static string GET_RTM_WIN_STREAK = "Get a {0} win streak in 1v1";
    public static string PLAY_RTM_GAMES = "Play {0} games in 1v1";
    /// <summary>
    /// Argument order matters because {0} is the count and {1} the class name:
    /// string.Format(PLAY_GAMES_IN_CLASS, 10, "B") gives "Play 10 games in B class", and passing
    /// only one argument throws a FormatException.
    /// </summary>
    public static string PLAY_GAMES_IN_CLASS = "Play {0} games in {1} class";
    #endregion

    #region Popups Details
    public static string DO_YOU_WANT_TO_QUIT        = "Do you want to quit?";
    public static string QUIT_GAME                  = "Quit Game";
    /// <summary>
    /// The percent sign is literal text in a composite format string, so
    /// string.Format(SAVE_PERCENT, 30) gives "Save 30%"; the argument is not scaled.
    /// </summary>
    public static string SAVE_PERCENT               = "Save {0}%";
    public static string LAST_CHANCE_TO_BUY         = "Last chance to buy!";
    public static string ARE_YOU_SURE               = "Are you sure?";
    public static string INTERNET_REQUIRED          = "Internet required";
    public static string CONFIRM                    = "Confirm";
    public static string TUTORIAL                   = "Tutorial";
    public static string ADS_NOT_FOUND = "No ad found, Check back later!";
    /// <summary>
    /// Like every other entry here, this text is read as-is, so its wording reaches the screen
    /// exactly as written.
    /// </summary>
    public static string OPPONENT_GAME_VERSION_DIFFERENT = "Opponent game verison is different";

    #endregion

    #region Common Alert Message
    public static string NEW_DRONES_UNLOCKED = "New drones unlocked!";
    public static string WOULD_YOU_LIKE_TO_SEE_THEM = "Would you like to see them?";
    public static string OPEN = "Open!";


    #endregion
}
