/*
 * Gives a transportable asset the tool role: Initialize creates a ToolModel when none is assigned,
 * and SetToolValues stores the tool type and then picks the sprite whose index equals that type.
 */
using UnityEngine;

public class ToolController : TransportableAssetController
{
    public ToolModel ToolModel
    {
        get { return GetModel<ToolModel>(); }
    }

    public override void Initialize()
    {
        if (ToolModel == null)
        {
            assetModel = new ToolModel();
        }
        ToolModel.Initialize();

        base.Initialize();
    }

    public void SetToolValues(Enums.ToolType toolType)
    {
        ToolModel.toolType = toolType;
        SetAssetGraphics();
    }

    public override void SetAssetGraphics()
    {
        Sprite[] toolSprites = Singleton<DataPlaceholder>.Instance.toolSprites;
        // If the tool type's value is past the end of the sprite array, the current sprite is left
        // unchanged.
        if (spriteRenderer != null && toolSprites != null && (int)ToolModel.toolType < toolSprites.Length)
        {
            spriteRenderer.sprite = toolSprites[(int)ToolModel.toolType];
        }

        base.SetAssetGraphics();
    }
}
