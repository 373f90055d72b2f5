/*
 * Holds compile-time tuning constants for physics, world bounds, camera motion, timing, character
 * needs and particle rates in one static class. Callers read them directly as named values, with
 * no instance or shared state involved.
 */
using UnityEngine;

public static class Config
{
    /// <summary>
    /// Because this is const, a changed value takes effect only after recompiling, and code
    /// branching on it tests a fixed condition.
    /// </summary>
    public const bool ALL_UNLOCKED = false;

    public const float GRAVITY = .8f;
    public const float GROUND_LEVEL = -4.5f;
    public const float MAX_CAR_SPEED = 20;

    /// <summary>
    /// Together with BOUNDS_RIGHT, this gives a horizontal span of 238 - (-90) = 328 units.
    /// </summary>
    public const float BOUNDS_LEFT = -90;
    public const float BOUNDS_RIGHT = 238;

    public const float CAMERA_MOVE_SPEED = .4f;
    public const float CLEANING_SPEED = .5f;

    public const float TIME_FOR_INTERACTION_AFTER_TOUCH = 1;
    public const float WET_STAY_TIME = .5f;

    public const float AUTOMATIC_CAMERA_MOVE_DISTANCE = 10;
    public const float CHARACTER_REACTION_DISTANCE = 12;
    public const float CHARACTER_REACTION_TO_FOOD_DISTANCE = 3;
    public const float EAT_DISTANCE = 1.5f;
    /// <summary>
    /// For a rate of 0.9, ten repeated multiplications leave 0.9^10 ≈ 0.35 of the starting value.
    /// </summary>
    public const float CAMERA_SPEED_DECREASE_RATE = .9f;
    public const float CHARACTER_DRAG_SPEED_RATE = 20;
    public const float OBJECT_SNAPING_SPEED_RATE = 10;
    public const float OBJECT_CLICK_TIME = .3f;
    public const float OBJECT_CLICK_DELTA_X = 15;

    /// <summary>
    /// These are whole numbers, unlike most timings here, and the minimum must stay at or below the
    /// maximum (3 to 7).
    /// </summary>
    public const int MIN_TIME_BETWEEN_BLINKING = 3;
    public const int MAX_TIME_BETWEEN_BLINKING = 7;
    public const float CLOSED_EYES_TIME = .1f;
    public const float PARTICLES_SPAWN_TIME = .2f;
    public const float PLANT_GROW_SPEED = .5f;
    public const float THINKING_BUBBLE_DISPLAY_TIME = 4;
    public const float THINKING_BUBBLE_DELAY_TIME = 60;

    /// <summary>
    /// This is zero, so anything scaled by this rate comes out as nothing.
    /// </summary>
    public const float CHARACTER_EATING_DECREASE_RATE = 0;
    public const float CHARACTER_EATING_INCREASE_RATE = 100;
    public const float CHARACTER_DIRT_INCREASE_RATE = 10;
    public const float CHARACTER_SHOWER_RATE = 10;
    public const float CHARACTER_RESOURCE_LAY_TIME = 1;

    public const float MAX_HOSE_DISTANCE = 20;

    public const float WATER_PARTICLES_RATE = 30;
    public const float CAR_SMOKE_PARTICLES_RATE = 5;
    public const float FRUIT_GROW_TIME = 3;
    public const float CLOUD_SPEED = .2f;
	public const float BONUS_CHARACTER_APPEAR_TIME = 20;

	public const float CHANCE_TO_POOP = 30;
    public const float POOPING_TIME = 100;

    /// <summary>
    /// A start x of -19.7 lies inside the -90 to 238 range set by BOUNDS_LEFT and BOUNDS_RIGHT.
    /// </summary>
    public const float CAMERA_START_X = -19.7f;

    public const float SCROLL_TUTORIAL_TIME = 30;
}
