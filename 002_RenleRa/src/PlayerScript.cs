/*
 * Base class for the player behaviours. The RequireComponent attributes make Unity add every
 * listed component alongside any subclass. Awake caches those components and the transform in
 * protected fields, which subclasses such as PlayerInputController and PlayerPresentHandler use.
 * Awake is virtual, so a subclass that overrides it must call base.Awake or these fields stay
 * null.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterMotor))]
[RequireComponent(typeof(CharacterController))]
[RequireComponent(typeof(PlayerAnimator))]
[RequireComponent(typeof(LadderClimb))]
[RequireComponent(typeof(OperateControls))]
[RequireComponent(typeof(CarryItems))]
[RequireComponent(typeof(PlayerPresentHandler))]
[RequireComponent(typeof(PlayerInputController))]
[RequireComponent(typeof(PlayerAI))]
[RequireComponent(typeof(PlayerAIMovement))]
[RequireComponent(typeof(AINavigationChooser))]
[RequireComponent(typeof(PlayerController))]
public class PlayerScript : MonoBehaviour
{
    /// <summary>
    /// A player object holds one of each component, so every subclass instance caches references to
    /// the same sibling components.
    /// </summary>
    protected CharacterController characterController;
    protected PlayerController playerController;
    
    protected CharacterMotor characterMotor;
    protected PlayerAnimator playerAnimator;
    protected LadderClimb ladderClimb;
    protected OperateControls operateControls;
    protected CarryItems carryItems;
    protected PlayerPresentHandler playerPresentHandler;
    protected PlayerInputController playerInputController;
    protected PlayerAI playerAI;
    protected PlayerAIMovement playerAIMovement;
    protected AINavigationChooser aiNavigationChooser;

    protected Transform selfTransform;

    // functions
    protected virtual void Awake()
    {
        characterController = GetComponent<CharacterController>();
        playerController = GetComponent<PlayerController>();

        characterMotor = GetComponent<CharacterMotor>();
        playerAnimator = GetComponent<PlayerAnimator>();
        ladderClimb = GetComponent<LadderClimb>();
        operateControls = GetComponent<OperateControls>();
        playerAI = GetComponent<PlayerAI>();
        carryItems = GetComponent<CarryItems>();
        playerPresentHandler = GetComponent<PlayerPresentHandler>();
        aiNavigationChooser = GetComponent<AINavigationChooser>();
        playerAIMovement = GetComponent<PlayerAIMovement>();
        playerInputController = GetComponent<PlayerInputController>();

        // PlayerPresentHandler reads this cached transform when it sorts presents by distance.
        selfTransform = GetComponent<Transform>();
    }
}
