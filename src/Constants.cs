/*
 * Gathers compile-time constants for debug and tutorial switches, economy costs, shots, AI, wind,
 * camera setup and menu pricing in one static class. Being const, each value is baked into the
 * code that reads it at compile time, so a change needs that code rebuilt.
 */
using UnityEngine;

public static class Constants
{
  #region Universal Constants

  public const bool   SHOW_DEBUG_UI                 = false;
  
#endregion

  #region Tutorial Constants

  public const bool TUTORIAL_SKIP = false;

  #endregion

  #region Econ stuff
  public const int  BONUS_RATE                      = 300;
  public const int  BONUS_DURATION                  = 7;

	// GIFTS!
	public const int GIFT_COOLDOWN = 360; // 360 = 6 mins

	// GIFT COSTS
	// Used for unlocking upgrade giftboxes
	public const int GIFT_UPGRADE_COST_1 = 500;
	/// <summary>
	/// Upgrade costs climb steeply per tier: 500, then 2000, then 10000.
	/// </summary>
	public const int GIFT_UPGRADE_COST_2 = 2000;
	public const int GIFT_UPGRADE_COST_3 = 10000;

	// SALE COSTS
	// This is a normal gifts' value in hard currency.
	public const int IAP_NORMAL_1 = 500;
	public const int IAP_NORMAL_2 = 2000;
	public const int IAP_NORMAL_3 = 8000;

	// This is an upgraded gifts' value in hard currency.
	public const int IAP_SPECIAL_1 = 1500;
	/// <summary>
	/// Each special value is three times the matching normal one: 1500 = 3 × 500, 6000 = 3 × 2000,
	/// 24000 = 3 × 8000.
	/// </summary>
	public const int IAP_SPECIAL_2 = 6000;
	public const int IAP_SPECIAL_3 = 24000;
  
#endregion

  #region Shot constants
  public const float        FREEZE_TIME       = 0.8f;
  public const float        HIT_TIME          = 1.0f;

  public const float        MAX_POWER         = 60.0f;
  public const float        MAX_SHOT_TIME     = 2.0f;
  /// <summary>
  /// Each MIN_/MAX_ pair in this block is ordered low to high, e.g. shot time 0.6 to 2.0 and angle
  /// -10 to 20, so keep that order when tuning.
  /// </summary>
  public const float        MIN_SHOT_TIME     = 0.6f;

  public const float        MIN_SCALE_FACTOR  = 150f;
  public const float        MAX_SCALE_FACTOR  = 600f;

  public const float        MIN_SHOT_ANGLE    = -10f;
  public const float        MAX_SHOT_ANGLE    = 20f;

  public const int      MAX_SOLVE_ATTEMPTS        = 10;
  /// <summary>
  /// DEFAULT_DIFFICULTY equals MAX_DIFFICULTY, both 3, so the default already sits at the maximum.
  /// </summary>
  public const int        DEFAULT_DIFFICULTY        = 3;
  public const int        MAX_DIFFICULTY            = 3;
  public const int        ONFIRE_MULTIPLIER         = 2;
  
    public const int            AD_GAMECOUNT            = 5;
    public const int            AD_SHOTCOUNT            = 3;
    public const int            AD_SESSIONCOUNT         = 2;

  #endregion

  #region AI constants

        public const int                        MIN_FREEZE_SHOTS                = 8;
        public const float                   MIN_CHANCE_TO_FREEZE            = 15.0f; // 15 max, been getting complains that the ai is too strong.
        public const float                   HANG_TIME                       = 5.0f;
        public const float                   FLAP_RATE                       = 8.0f;
        /// <summary>
        /// These three chances are fractions below 1, unlike MIN_CHANCE_TO_FREEZE and
        /// MAX_CHANCE_TO_FREEZE, whose values 15 and 95 sit on a larger scale; keep any new value
        /// on the same scale as its siblings.
        /// </summary>
        public const float                      CHANCE_TO_BIGCHICKEN      = 0.16666667f;
        public const float                      CHANCE_TO_CHICKEN         = 0.01f;
        public const float                      CHANCE_TO_STREAK          = 0.002f;
        public const float                   AI_INTERVAL                     = 1.0f;
        public const float                   FLAP_INTERVAL                   = 0.6f;
  public const float                          STARBAR_INTERVAL          = 0.15f;
  /// <summary>
  /// AIM_TIME and AIM_SCALE_FACTOR are ints, unlike the float timings around them, so arithmetic
  /// mixing only these two stays integer.
  /// </summary>
  public const int            AIM_TIME                  = 700;
  public const int            AIM_SCALE_FACTOR          = 50;

  #endregion

  #region Wind constants

  public const float        MIN_WIND          = 0.0f;
  public const float        MAX_WIND          = 10.0f;
  /// <summary>
  /// The tornado range of 3 to 16 starts above MIN_WIND and reaches past MAX_WIND, which is 10.
  /// </summary>
  public const float        TORNADO_MIN_WIND  = 3.0f;
  public const float        TORNADO_MAX_WIND  = 16.0f;
  public const float        SHOT_STEP         = 4.0f;

  public const float        MAX_MAGNITUDE                 = 66.0f;
  public const float        MIN_MAGNITUDE                 = 10.0f;

  public const float        MIN_ANGLE_ERROR   = 1.0f;
  public const float        MAX_ANGLE_ERROR   = 6.0f;

  #endregion

 
  #region Setup constants

  public const float        AD_RANGE          = 0.25f;

  #region Setup body heights

  /// <summary>
  /// Each body size has a height, FOV and distance triple; giant values are all larger than the
  /// player's and flea values all smaller.
  /// </summary>
  public const float        PLAYER_HEIGHT     = 2.0f;
  public const float        PLAYER_FOV        = 60.0f;
  public const float        PLAYER_DISTANCE   = 4.0f; 

  public const float        GIANT_HEIGHT      = 6.0f;
  public const float        GIANT_FOV         = 80.0f;
  public const float        GIANT_DISTANCE    = 8.0f;

  public const float        FLEA_HEIGHT       = 0.5f;
  public const float        FLEA_FOV          = 40.0f;
  public const float        FLEA_DISTANCE     = 2.0f;

  #endregion

  #region Power constraint constants

  public const float        DIFFICULTY_STEP           = 3.0f;
  public const float        MIN_POWER                 = 0.2f;
  public const float        MIN_CHASE_DISTANCE        = 20.0f;
  /// <summary>
  /// Pairs with MIN_CHANCE_TO_FREEZE in the AI block, 15 up to 95.
  /// </summary>
  public const float        MAX_CHANCE_TO_FREEZE      = 95.0f;
  public const float        POWER_OFFSET              = 0.2f;
  public const float        POWER_PADDING             = 0.2f;
  public const float        PERFECT_BUFFER            = 0.02f;

  #endregion

  #endregion

  #region Menu stuff

  public const int      COST_CARDPACK               = 50;
  public const int      COST_SALECARD               = 500;
  public const float    COST_CARDPACKMULTIPLIER     = 0.27778f;
  public const float    COST_STARMULTIPLIER         = 0.01f;
  public const float    REWARD_MULTIPLIER           = 2.0f;
  public const int  COST_MINREWARD              = 1;

    /// <summary>
    /// Holds 360, the same value as GIFT_COOLDOWN.
    /// </summary>
    public const int    AD_SESSION_DURATION            = 360;

    #endregion
}
