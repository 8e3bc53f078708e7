namespace GoMaster
{
    /// <summary>
    /// Colores que pueden tomar los distintos elementos.
    /// </summary>
    public enum Bando { ERROR = -1, NEGRO = 1, BLANCO = 2 }


    /// <summary>
    /// Estados que pueden tomar los Nodos.
    /// </summary>
    public enum Estado { Error = -1, NoIniciado, Iniciado, Resuelto1, Resuelto2, Fallado, FalladoFin}

    /// <summary>
    /// Temas del tablero, en el orden del selector de temas de Ajustes.
    /// </summary>
    public enum Tema { temaClasico = 0 }

    /// <summary>
    /// Tipos de Nodos del arbol SGF. Root=Raiz, SetUp=Escenario inicial, Move=Jugada.
    /// </summary>
    public enum NodeType { rootNode = 1, setupNode, moveNode };

    /// <summary>
    /// Tipos de propiedades SGF
    /// </summary>
    public enum PropertyType { notype, move, setup, root, gameinfo, privete };

    /// <summary>
    /// Tipos de Propiedades SGF en Orden Alfabetico
    /// </summary>
    public enum PropertyId
    {
        /// <summary>
        /// First member, so it is zero and the default for any unrecognized property identifier.
        /// Members have no explicit values.
        /// </summary>
        NO_INDENTIFICADA,
        /// <summary>
        /// Numbering is implicit from position, so inserting, removing or reordering members shifts
        /// every later value, including any number already stored or compared elsewhere.
        /// </summary>
        B,
        KO,
        MN,
        W,
        AB,
        AE,
        AW,
        PL,
        C,
        DM,
        GB,
        GW,
        HO,
        N,
        UC,
        V,
        BM,
        DO,
        IT,
        TE,
        AR,
        CR,
        DD,
        LB,
        LN,
        MA,
        SL,
        SQ,
        TR,
        AP,
        CA,
        FF,
        GM,
        ST,
        SZ,
        AN,
        BR,
        BT,
        CP,
        DT,
        EV,
        GN,
        GC,
        ON,
        OT,
        PB,
        PC,
        PW,
        RE,
        RO,
        RU,
        SO,
        TM,
        US,
        WR,
        WT,
        BL,
        OB,
        OW,
        WL,
        FG,
        PM,
        VW
    };
}
