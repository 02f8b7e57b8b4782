/*
 * Supplies one fixed column-name string per field of the detail entity by overriding every member
 * of its FieldNames base. Each getter returns a literal identical to its own property name, so
 * code that works only through the base type gets these exact strings. Renaming a property without
 * also changing its literal would make the two differ, because nothing derives the string from the
 * member.
 */
using LORVAVEX.MINETRA.Satelites.Guardata.Core.EntityObjects;

/// <summary>
/// Sealed, so these literals are the final overrides. Every getter is stateless and returns the
/// same string on each call, so any instance behaves the same as any other.
/// </summary>
internal sealed class DetailFieldNames : CLS_gComprobanteDetalleInfo.FieldNames
{
    public override string Cantidad
    {
        get
        {
            return "Cantidad";
        }
    }

    public override string ComprobanteId
    {
        get
        {
            return "ComprobanteId";
        }
    }

    public override string Descripcion
    {
        get
        {
            return "Descripcion";
        }
    }

    public override string Importe
    {
        get
        {
            return "Importe";
        }
    }

    public override string NoIdentificacion
    {
        get
        {
            return "NoIdentificacion";
        }
    }

    public override string Unidad
    {
        get
        {
            return "Unidad";
        }
    }

    public override string ValorUnitario
    {
        get
        {
            return "ValorUnitario";
        }
    }

    /// <summary>
    /// Id sits between the item fields and the Clave group, but the order of declaration has no
    /// effect on the values returned.
    /// </summary>
    public override string Id
    {
        get
        {
            return "Id";
        }
    }

    public override string Clave
    {
        get
        {
            return "Clave";
        }
    }

    public override string ClaveProdServ
    {
        get
        {
            return "ClaveProdServ";
        }
    }

    public override string ClaveUnidad
    {
        get
        {
            return "ClaveUnidad";
        }
    }

    public override string DescuentoC
    {
        get
        {
            return "DescuentoC";
        }
    }

    /// <summary>
    /// The Tras_ and Ret_ groups follow one prefix-plus-suffix pattern, and the returned string
    /// keeps the underscore: Tras_Base yields "Tras_Base", not "TrasBase".
    /// </summary>
    public override string Tras_Base
    {
        get
        {
            return "Tras_Base";
        }
    }

    public override string Tras_Impuesto
    {
        get
        {
            return "Tras_Impuesto";
        }
    }

    public override string Tras_TipoFactor
    {
        get
        {
            return "Tras_TipoFactor";
        }
    }

    public override string Tras_TasaoCuota
    {
        get
        {
            return "Tras_TasaoCuota";
        }
    }

    public override string Tras_Importe
    {
        get
        {
            return "Tras_Importe";
        }
    }

    public override string Tras_Iva
    {
        get
        {
            return "Tras_Iva";
        }
    }

    public override string Tras_IEPS
    {
        get
        {
            return "Tras_IEPS";
        }
    }

    /// <summary>
    /// The Ret_ group repeats Base, Impuesto, TipoFactor, TasaoCuota and Importe from the Tras_
    /// group, but has no Iva or IEPS members.
    /// </summary>
    public override string Ret_Base
    {
        get
        {
            return "Ret_Base";
        }
    }

    public override string Ret_Impuesto
    {
        get
        {
            return "Ret_Impuesto";
        }
    }

    public override string Ret_TipoFactor
    {
        get
        {
            return "Ret_TipoFactor";
        }
    }

    public override string Ret_TasaoCuota
    {
        get
        {
            return "Ret_TasaoCuota";
        }
    }

    public override string Ret_Importe
    {
        get
        {
            return "Ret_Importe";
        }
    }
}
