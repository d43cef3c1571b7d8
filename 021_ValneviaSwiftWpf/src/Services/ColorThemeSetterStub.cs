/*
 * Implements IColorThemeSetter as a no-op that ignores every theme.
 */
using Valnevia.Swift.Model.Features.ColorTheme;

namespace Valnevia.Swift.Wpf.Services;

internal class ColorThemeSetterStub: IColorThemeSetter
{
    public void ApplyTheme(UIColorTheme colorTheme)
    {
    }
}
