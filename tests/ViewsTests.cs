/*
 * Starts a full new game and checks two views against its state: the money panel opened through
 * UIManager.Command, which must follow an Income call, and the hall's apartment modules, each
 * mapped to a nearest map tile.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ViewsTests
{
    [Fact]
    public void TheMoneyPanelOpenedByCommandShowsTheMoneyAfterIncome()
    {
        GameData game = TestGame.NewGame();
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Money, UIManager.CanvasType.CanvasTop);
        // Looked up relative to CanvasTop, under the panel instance the command just created.
        Text text = GameObject.Find("CanvasTop").transform.Find("UIMoney(Clone)/Panel/Text").GetComponent<Text>();
        Assert.True(text.gameObject.activeInHierarchy);
        Assert.Equal(game.Money.ToString(), text.text);

        int before = game.Money;
        game.Income(250);
        // No frame runs between Income and this check, so the text must update within the Income
        // call.
        Assert.Equal((before + 250).ToString(), text.text);
    }

    [Fact]
    public void AnAreaBuiltFromItsPrefabRegistersItsModulesMapPositions()
    {
        TestGame.NewGame();
        Apartment apartment = GameRenderManager.Instance._apartment;
        GameMap map = GameManager.Instance.map._maps[EnumArea.Hall];
        Assert.NotEmpty(apartment._areas[EnumArea.Hall]._modules);
        foreach (ApartmentAreaModule module in apartment._areas[EnumArea.Hall]._modules)
        {
            Vector2 pos = apartment.GetModuleMapPosition(module._moduleID, out EnumArea area);
            Assert.Equal(EnumArea.Hall, area);
            Assert.Equal(module.MapPosition, pos);
            // The tile registered is one nearest to where the module stands.
            Vector2 at = module.transform.position;
            float nearest = float.MaxValue;
            // Tiles are scanned until GetMapTileByIndex returns null, assuming a rectangular grid
            // indexed from zero.
            for (int x = 0; map.GetMapTileByIndex(x, 0) != null; x++)
            {
                for (int y = 0; map.GetMapTileByIndex(x, y) != null; y++)
                {
                    nearest = System.Math.Min(nearest, Vector2.Distance(at, map.GetPositionByMapTile(x, y)));
                }
            }
            // The 0.001 margin absorbs float error against the brute-force minimum; ties between
            // equally near tiles pass either way.
            Assert.True(Vector2.Distance(at, map.GetPositionByMapTile((int)pos.x, (int)pos.y)) <= nearest + 0.001f);
        }
        // A point on the last row and column finds that tile, not the first.
        int lastX = 0, lastY = 0;
        while (map.GetMapTileByIndex(lastX + 1, 0) != null) lastX++;
        while (map.GetMapTileByIndex(0, lastY + 1) != null) lastY++;
        // Round-trips the far corner tile through its position back to the same tile object.
        Assert.Same(map.GetMapTileByIndex(lastX, lastY), map.GetMapTileByPosition(map.GetPositionByMapTile(lastX, lastY)));
        // Module ID 2 must resolve to the Joy area.
        apartment.GetModuleMapPosition(2, out EnumArea joy);
        Assert.Equal(EnumArea.Joy, joy);
    }
}
