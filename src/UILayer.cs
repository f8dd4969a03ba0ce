using UnityEngine;

public class UILayer : UIContainer
{
}
