/*
 * Base for blocks that show one of two arrow sprites: the bottom arrow when shown and the top
 * arrow when hidden. Animated changes cross-fade the arrows with LeanTween; instant changes set
 * their colours and active states directly. Subclasses supply LoadSprite.
 */
using UnityEngine;

public abstract class SpecialBlock : Block {

    public SpriteRenderer TopArrow;
    public SpriteRenderer BotArrow;

    public Animation Anim;

    public ParticleSystem Particle;

    enum SymbolSides { Over, Under }

    public override void Show(bool animate) {
        base.Show(animate);
        if (animate) {
            // An animated show fades to the bottom arrow, and an animated hide fades to the top
            // arrow.
            ToggleSymbol(SymbolSides.Under);
        }
        else {
            this.BotArrow.color = Color.white;
            this.TopArrow.color = Sweeper.Colors.whiteClear;
            this.BotArrow.gameObject.SetActive(true);
            this.TopArrow.gameObject.SetActive(false);
        }
    }

    public override void Hide(bool animate) {

        base.Hide(animate);
        if (animate) {
            ToggleSymbol(SymbolSides.Over);
        }
        else {
            this.TopArrow.color = Color.white;
            this.BotArrow.color = Sweeper.Colors.whiteClear;
            this.BotArrow.gameObject.SetActive(false);
            this.TopArrow.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The arrow being shown is activated before it fades to white. The other arrow fades to
    /// whiteClear over FadeDuration and is deactivated only when that fade completes.
    /// </summary>
    void ToggleSymbol(SymbolSides side) {

        GameObject under = BotArrow.gameObject;
        GameObject over = TopArrow.gameObject;
        // A fade still running from the last toggle is cancelled so its end cannot deactivate the
        // arrow shown now.
        LeanTween.cancel(under);
        LeanTween.cancel(over);

        if (side == SymbolSides.Under) {
            under.SetActive(true);

            LeanTween.color(under, Color.white, FadeDuration);
            LeanTween.color(over, Sweeper.Colors.whiteClear, FadeDuration).setOnComplete(() =>
            {
                over.SetActive(false);
            });
        }
        else {
            over.SetActive(true);

            LeanTween.color(over, Color.white, FadeDuration);
            LeanTween.color(under, Sweeper.Colors.whiteClear, FadeDuration).setOnComplete(() =>
            {
                under.SetActive(false);
            });
        }
    }


    public abstract void LoadSprite();
}
