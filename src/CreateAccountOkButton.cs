/*
 * A SimpleButton subclass that adds no members or behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateAccountOkButton : SimpleButton
{
    
}
