/*
 * Produces SQL join text between header tables whose logical names and join template come from
 * StringResources. Each method resolves two logical names to physical names through a new
 * CLS_MAESTRA. It fills the template only when both names resolve to non-empty values and
 * otherwise returns an empty string. Any exception is rethrown as a new Exception carrying only
 * the original message.
 */
using System;
using LORVAVEX.MINETRA.CoreFoundation.eBOOK.DataLayer;
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;

/// <summary>
/// Arma las uniones entre tablas de cabecera
/// </summary>
sealed class JoinQueryBuilder
{
    /// <summary>
    /// Devuelve la union entre las tablas de cabecera
    /// </summary>
    /// <returns>string</returns>
    public string BuildTableJoin()
    {
        string firstTable = string.Empty;
        string secondTable = string.Empty;
        string join = string.Empty;
        try
        {
            new CLS_gMaestraInfo();
            CLS_MAESTRA maestra = new CLS_MAESTRA();
            firstTable = maestra.GetHeaderTableName(StringResources.GetString(87589757));
            secondTable = maestra.GetHeaderTableName(StringResources.GetString(87604018));
            // If either name is empty, join stays string.Empty, so an empty result means no join
            // text was built.
            if (!string.IsNullOrEmpty(firstTable) && !string.IsNullOrEmpty(secondTable))
            {
                join = string.Format(StringResources.GetString(87726273), firstTable, secondTable);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
        return join;
    }

    /// <summary>
    /// Devuelve la union entre las tablas de cabecera en orden inverso
    /// </summary>
    /// <returns>string</returns>
    public string BuildReversedTableJoin()
    {
        string firstTable = string.Empty;
        string secondTable = string.Empty;
        string join = string.Empty;
        try
        {
            new CLS_gMaestraInfo();
            CLS_MAESTRA maestra = new CLS_MAESTRA();
            firstTable = maestra.GetHeaderTableName(StringResources.GetString(87589757));
            // Shares its first resource key with BuildTableJoin but uses a different second key.
            secondTable = maestra.GetHeaderTableName(StringResources.GetString(87615373));
            if (!string.IsNullOrEmpty(firstTable) && !string.IsNullOrEmpty(secondTable))
            {
                // Passes secondTable first and firstTable second to its own template, the reverse
                // of the argument order in BuildTableJoin.
                join = string.Format(StringResources.GetString(87745659), secondTable, firstTable);
            }
        }
        catch (Exception ex)
        {
            throw new Exception(ex.Message);
        }
        return join;
    }
}
