/*
 * Lets the player pick the computer opponent's difficulty with a swipe view. UpdateComputerLevel
 * maps selection 0, 1 or 2 to easy, medium or hard and stores the result in GameInfo.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditComputerMenu : BaseMenu {
    [SerializeField]
    SwipeView computerTypeView;

    public SimpleButton confirmButton;

    public void UpdateComputerLevel()
    {
        ComputerType type = ComputerType.EasyAI;

        // Any other index falls back to EasyAI.
        switch (computerTypeView.SelectionIndex)
        {
            case 0:
                type = ComputerType.EasyAI;
                break;
            case 1:
                type = ComputerType.MediumAI;
                break;
            case 2:
                type = ComputerType.HardAI;
                break;
        }

        GameInfo.computerLevel = type;
    }
    
}
