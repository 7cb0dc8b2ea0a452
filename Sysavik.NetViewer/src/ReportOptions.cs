/*
 * Exposes report settings as typed values on a SettingsNode. Text values go through ResolveSetting
 * and ygx, and counts go through ygj and ygr, each under a key taken from StringTable. The major
 * and minor counts are also turned into display text: a positive count gets a StringTable suffix,
 * and any other count gives an empty string. Several overrides redirect particular keys: one key
 * that is never stored returns the larger count, and the count keys return formatted text.
 * GetTypeName and GetClassification turn the code returned by hyg into a name and a kind.
 */
using System;

/// <summary>
/// Настройки отчёта
/// </summary>
internal sealed partial class ReportOptions : SettingsNode {

    /// <summary>
    /// Получает отображаемое имя
    /// </summary>
    public string GetDisplayName() {
        // This call goes through the overridden ResolveSetting below, so only the single computed
        // key is intercepted and the display-name key reaches the base lookup.
        return ResolveSetting(StringTable.hex(-1536174845));
    }

    /// <summary>
    /// Устанавливает отображаемое имя
    /// </summary>
    public void SetDisplayName(string value) {
        ygx(StringTable.hex(-1536174845), value);
    }

    /// <summary>
    /// Получает описание
    /// </summary>
    public string GetDescription() {
        return ResolveSetting(StringTable.hex(-1536174728));
    }

    /// <summary>
    /// Устанавливает описание
    /// </summary>
    public void SetDescription(string value) {
        ygx(StringTable.hex(-1536174728), value);
    }

    /// <summary>
    /// Получает единицу измерения
    /// </summary>
    public string GetUnit() {
        return ResolveSetting(StringTable.hex(-1536174729));
    }

    /// <summary>
    /// Устанавливает единицу измерения
    /// </summary>
    public void SetUnit(string value) {
        ygx(StringTable.hex(-1536174729), value);
    }

    /// <summary>
    /// Получает основное количество
    /// </summary>
    public int GetMajorCount() {
        return ygj(StringTable.hex(-1536167719));
    }

    /// <summary>
    /// Устанавливает основное количество
    /// </summary>
    public void SetMajorCount(int value) {
        ygr(StringTable.hex(-1536167719), value);
    }

    /// <summary>
    /// Получает дополнительное количество
    /// </summary>
    public int GetMinorCount() {
        return ygj(StringTable.hex(-1536167724));
    }

    /// <summary>
    /// Устанавливает дополнительное количество
    /// </summary>
    public void SetMinorCount(int value) {
        ygr(StringTable.hex(-1536167724), value);
    }

    #region Специализация

    /// <summary>
    /// Форматирует наибольшее из количеств
    /// </summary>
    public string FormatMaxCount() {
        // Either count being positive is enough, and Math.Max then picks the larger one. For
        // example, major 3 and minor 7 give "7" plus the suffix. Major -2 and minor 4 give "4"
        // plus the suffix. Two zeros give an empty string.
        if (this.GetMajorCount() > 0 || this.GetMinorCount() > 0) {
            return Math.Max(GetMajorCount(), GetMinorCount()).ToString() + StringTable.hex(-1536236173);
        }
        return String.Empty;
    }

    /// <summary>
    /// Форматирует основное количество
    /// </summary>
    public string FormatMajorCount() {
        // A count of zero or a negative count gives an empty string instead of "0".
        if (this.GetMajorCount() > 0) {
            return GetMajorCount().ToString() + StringTable.hex(-1536236173);
        }
        return String.Empty;
    }

    /// <summary>
    /// Форматирует дополнительное количество
    /// </summary>
    public string FormatMinorCount() {
        if (this.GetMinorCount() > 0) {
            return GetMinorCount().ToString() + StringTable.hex(-1536236173);
        }
        return String.Empty;
    }

    #endregion

    /// <summary>
    /// Codes 0 to 11 map to fixed StringTable names, and code 2 deliberately maps to an empty name.
    /// Any other code comes back as its number in text, so a code of 15 gives "15".
    /// </summary>
    public override string GetTypeName() {
        switch (hyg()) {
            case 0:
                return StringTable.hex(-1536175558);

            case 1:
                return StringTable.hex(-1536237376);

            case 2:
                return String.Empty;

            case 3:
                return StringTable.hex(-1536236178);

            case 4:
                return StringTable.hex(-1536235874);

            case 5:
                return StringTable.hex(-1536235891);

            case 6:
                return StringTable.hex(-1536235843);

            case 7:
                return StringTable.hex(-1536235860);

            case 8:
                return StringTable.hex(-1536235812);

            case 9:
                return StringTable.hex(-1536235831);

            case 10:
                return StringTable.hex(-1536235833);

            case 11:
                return StringTable.hex(-1536235793);
        }
        // неизвестный тип
        return hyg().ToString();
    }

    /// <summary>
    /// Code 2 gives jzy, codes 3 and 5 give jzz, and code 0 gives jzx. Every other code, including
    /// negative ones, falls through to kaa.
    /// </summary>
    public override ItemKind GetClassification() {
        if (hyg() == 2) {
            return ItemKind.jzy;
        }

        if (hyg() == 3 || hyg() == 5) {
            return ItemKind.jzz;
        }

        if (hyg() == 0) {
            return ItemKind.jzx;
        }
        return ItemKind.kaa;
    }

    /// <summary>
    /// The description and the formatted larger count are passed to avx.qvf one after the other, in
    /// that order.
    /// </summary>
    public override string GetSummaryText() {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        avx.qvf(stringBuilder, GetDescription());
        avx.qvf(stringBuilder, FormatMaxCount());

        return stringBuilder.ToString();
    }

    /// <summary>
    /// The copy is built by the constructor that takes this instance.
    /// </summary>
    public override bom Clone() {
        return new ReportOptions(this);
    }

    /// <summary>
    /// The intercepted key is computed from the two counts and is never stored. A null name fails
    /// the check and goes to the base lookup.
    /// </summary>
    public override string ResolveSetting(string parameterName) {
        if (parameterName != null && parameterName == StringTable.hex(-1536197745)) {
            return FormatMaxCount();
        }

        return base.ResolveSetting(parameterName);
    }

    /// <summary>
    /// The same keys that store the raw counts return formatted text here. For example, a major
    /// count of 0 resolves to an empty string, not "0". Any other name, or null, goes to the base
    /// along with parameterType.
    /// </summary>
    public override string ResolveItem(string parameterName, ColumnType parameterType) {

        if (parameterName != null) {
            if (parameterName == StringTable.hex(-1536167719)) {
                return FormatMajorCount();
            }
            else if (parameterName == StringTable.hex(-1536167724)) {
                return FormatMinorCount();
            }
        }

        return base.ResolveItem(parameterName, parameterType);
    }

    /// <summary>
    /// The computed key always gets false, whatever the base would answer. All other keys get the
    /// base result.
    /// </summary>
    protected override bool __naf0c42a4c9618fbea6214be2(string key) {
        if (key == StringTable.hex(-1536197745)) {
            return false;
        }

        return base.__naf0c42a4c9618fbea6214be2(key);
    }
}
