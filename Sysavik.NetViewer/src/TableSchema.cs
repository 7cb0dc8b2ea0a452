/*
 * Defines a fixed catalogue of twenty table descriptions. Each one pairs a name, a bnv.bnw source
 * and a title with an ordered array of bii column entries, and each entry carries a ColumnType and
 * a MeasurementUnit. All twenty are static readonly instances set up before any of them is first
 * read, and the private constructor means the class makes no others. EnumerateTables hands out the
 * instances in a fixed order. FindTable maps a name string back to one instance, and FindColumn
 * searches one instance's columns by their whb value.
 */
using System.Collections.Generic;
using Sysavik.NetViewer.Plugins.API;

    /// <summary>
    /// The twenty static fields below are its only instances, so callers share them instead of
    /// owning copies. Anything that changes a shared instance's Columns array changes it for every
    /// caller.
    /// </summary>
    internal sealed class TableSchema
    {
        /// <summary>
        /// The key that FindTable matches against. It comes from StringTable.hex with the same
        /// integer that FindTable compares to, so both sides use one source.
        /// </summary>
        public readonly string Name;
        /// <summary>
        /// The string passed third to the constructor. It is stored separately from Name, so a
        /// table's title and its lookup key can differ.
        /// </summary>
        public readonly string Title;
        /// <summary>
        /// The bnv.bnw value for the table as a whole. Each table gets a different bez member here.
        /// </summary>
        public readonly bnv.bnw Source;
        /// <summary>
        /// Order is kept as written in each initializer, and EnumerateTables exposes that order to
        /// callers. readonly only stops the field from being reassigned. Elements of the array can
        /// still be replaced, and that would affect every caller.
        /// </summary>
        public readonly bii[] Columns;

        /// <summary>
        /// The MeasurementUnit given to every column that has no unit. It is the enum's zero value,
        /// so it equals default(MeasurementUnit).
        /// </summary>
        private const MeasurementUnit NoUnit = 0;
        /// <summary>
        /// Each of these four constants is named after the number cast to MeasurementUnit. Unit6 is
        /// used only on Long columns. Unit10 appears once, on a Long column in Table10. Unit18
        /// appears on two Int columns in Table11, and Unit20 on the Int column keyed -1536174441 in
        /// Table06 and Table07.
        /// </summary>
        private const MeasurementUnit Unit6 = (MeasurementUnit)6;
        private const MeasurementUnit Unit10 = (MeasurementUnit)10;
        private const MeasurementUnit Unit18 = (MeasurementUnit)18;
        private const MeasurementUnit Unit20 = (MeasurementUnit)20;

        /// <summary>
        /// The parameter order is name, source, title, columns, which differs from the order the
        /// fields are declared in. Every initializer below passes its arguments by position, so
        /// swapping source and title here would silently mismatch all twenty tables.
        /// </summary>
        private TableSchema(string name, bnv.bnw source, string title, bii[] columns)
        {
            this.Name = name;
            this.Source = source;
            this.Title = title;
            this.Columns = columns;
        }

        /// <summary>
        /// Eleven columns. Unlike every other non-empty table, the two DateTime columns keyed
        /// -1536197900 and -1536198125 are not last here: the uyx column follows them. The column
        /// keyed -1536172163 builds its source inline with new bnv.bnw, using the same key as its
        /// name and title, and Table19 repeats that column exactly.
        /// </summary>
        private static readonly TableSchema Table01 = new TableSchema(StringTable.hex(-1536197959), bez.tye, StringTable.hex(-1536200443), new bii[] {
        new bii(StringTable.hex(-1536172098),bez.uef,StringTable.hex(-1536237274),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536172240),bez.ueg,StringTable.hex(-1536237231),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536172243),bez.uol,StringTable.hex(-1536237234),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536172193),bez.uom,StringTable.hex(-1536237198),ColumnType.Long,Unit6),
        new bii(StringTable.hex(-1536172437),bez.uoz,StringTable.hex(-1536237212),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536172417),bez.upa,StringTable.hex(-1536236911),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536172163),new bnv.bnw(StringTable.hex(-1536172163)),StringTable.hex(-1536172163),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536172169),bez.ueh,StringTable.hex(-1536213673),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536197900),bez.uyq,StringTable.hex(-1536236915),ColumnType.DateTime, NoUnit),
        new bii(StringTable.hex(-1536198125),bez.uys,StringTable.hex(-1536236866),ColumnType.DateTime, NoUnit),
        new bii(StringTable.hex(-1536198139),bez.uyx,StringTable.hex(-1536245494),ColumnType.String,NoUnit)
    });

        /// <summary>
        /// The same six name keys, sources and types as Table03. Only the table's name, source and
        /// title differ, along with the title of the second column (-1536236844 here, -1536237274
        /// there).
        /// </summary>
        private static readonly TableSchema Table02 = new TableSchema(StringTable.hex(-1536175446), bez.uox, StringTable.hex(-1536182227), new bii[] {
        new bii(StringTable.hex(-1536172437),bez.uoz,StringTable.hex(-1536236895),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536172417),bez.upa,StringTable.hex(-1536236844),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536178098),bez.upb,StringTable.hex(-1536236862),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536198096),bez.uot,StringTable.hex(-1536236816),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536197900),bez.uyq,StringTable.hex(-1536236915),ColumnType.DateTime, NoUnit),
        new bii(StringTable.hex(-1536198125),bez.uys,StringTable.hex(-1536236866),ColumnType.DateTime, NoUnit)
    });

        /// <summary>
        /// Differs from Table02 only in table name, source, title and the second column's title.
        /// Both lists end with the uot column and then the two DateTime columns.
        /// </summary>
        private static readonly TableSchema Table03 = new TableSchema(StringTable.hex(-1536172476), bez.uoy, StringTable.hex(-1536236828), new bii[] {
        new bii(StringTable.hex(-1536172437),bez.uoz,StringTable.hex(-1536236895),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536172417),bez.upa,StringTable.hex(-1536237274),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536178098),bez.upb,StringTable.hex(-1536236862),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536198096),bez.uot,StringTable.hex(-1536236816),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536197900),bez.uyq,StringTable.hex(-1536236915),ColumnType.DateTime, NoUnit),
        new bii(StringTable.hex(-1536198125),bez.uys,StringTable.hex(-1536236866),ColumnType.DateTime, NoUnit)
    });

        /// <summary>
        /// Opens with the name key -1536172098 like most tables, but pairs it with bez.uop instead
        /// of bez.uef. A column's key therefore does not fix its source; each bii entry states its
        /// own.
        /// </summary>
        private static readonly TableSchema Table04 = new TableSchema(StringTable.hex(-1536174634), bez.uoq, StringTable.hex(-1536182266), new bii[] {
        new bii(StringTable.hex(-1536172098),bez.uop,StringTable.hex(-1536237274),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536174641),bez.uor,StringTable.hex(-1536237043),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536174607),bez.uos,StringTable.hex(-1536237008),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536198096),bez.uot,StringTable.hex(-1536236816),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536174620),bez.uow,StringTable.hex(-1536237021),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536197900),bez.uyq,StringTable.hex(-1536236915),ColumnType.DateTime, NoUnit),
        new bii(StringTable.hex(-1536198125),bez.uys,StringTable.hex(-1536236866),ColumnType.DateTime, NoUnit)
    });

        /// <summary>
        /// Its column keyed -1536174370 builds an inline bnv.bnw from its own key, and it is the
        /// only column in this table that uses its name key as its title too. The upd column is
        /// typed Date rather than DateTime.
        /// </summary>
        private static readonly TableSchema Table05 = new TableSchema(StringTable.hex(-1536172720), bez.uqy, StringTable.hex(-1536182195), new bii[] {
        new bii(StringTable.hex(-1536172098),bez.uef,StringTable.hex(-1536237274),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536178098),bez.upb,StringTable.hex(-1536236862),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536172224),bez.upc,StringTable.hex(-1536237212),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536174370),new bnv.bnw(StringTable.hex(-1536174370)),StringTable.hex(-1536174370),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536174392),bez.upd,StringTable.hex(-1536236971),ColumnType.Date, NoUnit),
        new bii(StringTable.hex(-1536174342),bez.upe,StringTable.hex(-1536236936),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536197900),bez.uyq,StringTable.hex(-1536236915),ColumnType.DateTime, NoUnit),
        new bii(StringTable.hex(-1536198125),bez.uys,StringTable.hex(-1536236866),ColumnType.DateTime, NoUnit)
    });

        /// <summary>
        /// The upi column is an Int with Unit20, and the same key, source and type appear again in
        /// Table07 with a different title. The column keyed -1536174412 uses an inline bnv.bnw
        /// built from that key.
        /// </summary>
        private static readonly TableSchema Table06 = new TableSchema(StringTable.hex(-1536174745), bez.uon, StringTable.hex(-1536181874), new bii[] {
        new bii(StringTable.hex(-1536172098),bez.uef,StringTable.hex(-1536237274),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536172437),bez.uoz,StringTable.hex(-1536236895),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536174441),bez.upi,StringTable.hex(-1536236952),ColumnType.Int,Unit20),
        new bii(StringTable.hex(-1536174457),bez.upj,StringTable.hex(-1536236648),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536174412),new bnv.bnw(StringTable.hex(-1536174412)),StringTable.hex(-1536174412),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536197900),bez.uyq,StringTable.hex(-1536236915),ColumnType.DateTime, NoUnit),
        new bii(StringTable.hex(-1536198125),bez.uys,StringTable.hex(-1536236866),ColumnType.DateTime, NoUnit)
    });

        /// <summary>
        /// Starts with the uyu column instead of the -1536172098 key, yet reuses title -1536237274,
        /// which other tables give to their -1536172098 column. The uhn column here is Long with
        /// Unit6.
        /// </summary>
        private static readonly TableSchema Table07 = new TableSchema(StringTable.hex(-1536175859), bez.uom, StringTable.hex(-1536181956), new bii[] {
        new bii(StringTable.hex(-1536198105),bez.uyu,StringTable.hex(-1536237274),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536172437),bez.uoz,StringTable.hex(-1536236895),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536172417),bez.upa,StringTable.hex(-1536236911),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536172047),bez.uhn,StringTable.hex(-1536236651),ColumnType.Long,Unit6),
        new bii(StringTable.hex(-1536174441),bez.upi,StringTable.hex(-1536236666),ColumnType.Int,Unit20),
        new bii(StringTable.hex(-1536175819),bez.uov,StringTable.hex(-1536236622),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536198096),bez.uot,StringTable.hex(-1536236816),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536175834),bez.upy,StringTable.hex(-1536236636),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536197900),bez.uyq,StringTable.hex(-1536236915),ColumnType.DateTime, NoUnit),
        new bii(StringTable.hex(-1536198125),bez.uys,StringTable.hex(-1536236866),ColumnType.DateTime, NoUnit)
    });

        /// <summary>
        /// Has two Long columns with Unit6 (uhn and uhq), and the tyb Int column is not directly
        /// before the DateTime pair because uek comes between them. Ten of the twelve tables that
        /// follow also carry the tyb column.
        /// </summary>
        private static readonly TableSchema Table08 = new TableSchema(StringTable.hex(-1536172260), bez.upl, StringTable.hex(-1536181811), new bii[] {
        new bii(StringTable.hex(-1536172098),bez.uef,StringTable.hex(-1536237274),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536172280),bez.uee,StringTable.hex(-1536236589),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536172417),bez.upa,StringTable.hex(-1536236911),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536172047),bez.uhn,StringTable.hex(-1536236651),ColumnType.Long,Unit6),
        new bii(StringTable.hex(-1536172052),bez.uhq,StringTable.hex(-1536236601),ColumnType.Long,Unit6),
        new bii(StringTable.hex(-1536198096),bez.uot,StringTable.hex(-1536236816),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536172410),bez.urb,StringTable.hex(-1536236568),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536198074),bez.tyb,StringTable.hex(-1536236573),ColumnType.Int,NoUnit),
        new bii(StringTable.hex(-1536172285),bez.uek,StringTable.hex(-1536236780),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536197900),bez.uyq,StringTable.hex(-1536236915),ColumnType.DateTime, NoUnit),
        new bii(StringTable.hex(-1536198125),bez.uys,StringTable.hex(-1536236866),ColumnType.DateTime, NoUnit)
    });

        /// <summary>
        /// Shares the uhn, uhq and tyb columns, with the same titles, types and units, with
        /// Table08. Its vaz and uum columns appear nowhere else in this class.
        /// </summary>
        private static readonly TableSchema Table09 = new TableSchema(StringTable.hex(-1536172071), bez.upm, StringTable.hex(-1536181769), new bii[] {
        new bii(StringTable.hex(-1536172098),bez.uef,StringTable.hex(-1536237274),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536172076),bez.vaz,StringTable.hex(-1536226316),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536172096),bez.uum,StringTable.hex(-1536236799),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536172047),bez.uhn,StringTable.hex(-1536236651),ColumnType.Long,Unit6),
        new bii(StringTable.hex(-1536172052),bez.uhq,StringTable.hex(-1536236601),ColumnType.Long,Unit6),
        new bii(StringTable.hex(-1536198074),bez.tyb,StringTable.hex(-1536236573),ColumnType.Int,NoUnit),
        new bii(StringTable.hex(-1536197900),bez.uyq,StringTable.hex(-1536236915),ColumnType.DateTime, NoUnit),
        new bii(StringTable.hex(-1536198125),bez.uys,StringTable.hex(-1536236866),ColumnType.DateTime, NoUnit)
    });

        /// <summary>
        /// Fourteen columns, four of them with inline bnv.bnw sources. For three of those the title
        /// key equals the name key. The -1536175423 column uses a separate title key, -1536236762.
        /// The upf column is the only one that uses Unit10.
        /// </summary>
        private static readonly TableSchema Table10 = new TableSchema(StringTable.hex(-1536193229), bez.ura, StringTable.hex(-1536182166), new bii[] {
        new bii(StringTable.hex(-1536172098),bez.uef,StringTable.hex(-1536237274),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536172437),bez.uoz,StringTable.hex(-1536236895),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536172280),bez.uee,StringTable.hex(-1536236749),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536175787),bez.upf,StringTable.hex(-1536236666),ColumnType.Long,Unit10),
        new bii(StringTable.hex(-1536175423),new bnv.bnw(StringTable.hex(-1536175423)),StringTable.hex(-1536236762),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536175594),new bnv.bnw(StringTable.hex(-1536175594)),StringTable.hex(-1536175594),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536175601),bez.uiv,StringTable.hex(-1536236728),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536175379),bez.upg,StringTable.hex(-1536236733),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536175589),new bnv.bnw(StringTable.hex(-1536175589)),StringTable.hex(-1536175589),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536191953),new bnv.bnw(StringTable.hex(-1536191953)),StringTable.hex(-1536191953),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536198072),bez.uph,StringTable.hex(-1536236687),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536198074),bez.tyb,StringTable.hex(-1536236573),ColumnType.Int,NoUnit),
        new bii(StringTable.hex(-1536197900),bez.uyq,StringTable.hex(-1536236915),ColumnType.DateTime, NoUnit),
        new bii(StringTable.hex(-1536198125),bez.uys,StringTable.hex(-1536236866),ColumnType.DateTime, NoUnit)
    });

        /// <summary>
        /// The only table with Unit18 columns (uqc and uqd). Its column keyed -1536167729 builds an
        /// inline bnv.bnw from that key but takes its title from -1536197745, and Table18 uses that
        /// same key as the name of its upx column.
        /// </summary>
        private static readonly TableSchema Table11 = new TableSchema(StringTable.hex(-1536197980), bez.uqq, StringTable.hex(-1536181977), new bii[] {
        new bii(StringTable.hex(-1536172098),bez.uef,StringTable.hex(-1536237274),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536174745),bez.uqa,StringTable.hex(-1536236700),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536172193),bez.uqb,StringTable.hex(-1536237198),ColumnType.Long,Unit6),
        new bii(StringTable.hex(-1536167719),bez.upv,StringTable.hex(-1536236406),ColumnType.Int,NoUnit),
        new bii(StringTable.hex(-1536167724),bez.upw,StringTable.hex(-1536236411),ColumnType.Int,NoUnit),
        new bii(StringTable.hex(-1536167729),new bnv.bnw(StringTable.hex(-1536167729)),StringTable.hex(-1536197745),ColumnType.Int,NoUnit),
        new bii(StringTable.hex(-1536167687),bez.uqc,StringTable.hex(-1536236368),ColumnType.Int,Unit18),
        new bii(StringTable.hex(-1536198030),bez.upx,StringTable.hex(-1536236381),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536165554),bez.uqd,StringTable.hex(-1536236332),ColumnType.Int,Unit18),
        new bii(StringTable.hex(-1536165532),bez.uqf,StringTable.hex(-1536236293),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536165517),bez.uqe,StringTable.hex(-1536236320),ColumnType.Date,NoUnit),
        new bii(StringTable.hex(-1536198074),bez.tyb,StringTable.hex(-1536236573),ColumnType.Int,NoUnit),
        new bii(StringTable.hex(-1536197900),bez.uyq,StringTable.hex(-1536236915),ColumnType.DateTime, NoUnit),
        new bii(StringTable.hex(-1536198125),bez.uys,StringTable.hex(-1536236866),ColumnType.DateTime, NoUnit)
    });

        /// <summary>
        /// The uhn column here is typed String with NoUnit, while the same name key and source are
        /// Long with Unit6 in Table07, Table08 and Table09. This shows that type and unit belong to
        /// each bii entry, not to the key.
        /// </summary>
        private static readonly TableSchema Table12 = new TableSchema(StringTable.hex(-1536175747), bez.uqn, StringTable.hex(-1536181946), new bii[] {
        new bii(StringTable.hex(-1536172098),bez.uef,StringTable.hex(-1536237274),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536172437),bez.uoz,StringTable.hex(-1536236895),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536172417),bez.upa,StringTable.hex(-1536236911),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536175460),bez.uqg,StringTable.hex(-1536236526),ColumnType.Date,NoUnit),
        new bii(StringTable.hex(-1536197730),bez.uqh,StringTable.hex(-1536236487),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536198096),bez.uot,StringTable.hex(-1536236816),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536175486),bez.uho,StringTable.hex(-1536236501),ColumnType.Int,NoUnit),
        new bii(StringTable.hex(-1536175426),bez.uhp,StringTable.hex(-1536236505),ColumnType.Int,NoUnit),
        new bii(StringTable.hex(-1536172047),bez.uhn,StringTable.hex(-1536236461),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536198074),bez.tyb,StringTable.hex(-1536236573),ColumnType.Int,NoUnit),
        new bii(StringTable.hex(-1536197900),bez.uyq,StringTable.hex(-1536236915),ColumnType.DateTime, NoUnit),
        new bii(StringTable.hex(-1536198125),bez.uys,StringTable.hex(-1536236866),ColumnType.DateTime, NoUnit)
    });

        /// <summary>
        /// Table13, Table14, Table15 and Table17 have identical four-column lists, made of the
        /// -1536172098 column, tyb and the two DateTime columns. Only their name, source and title
        /// tell them apart.
        /// </summary>
        private static readonly TableSchema Table13 = new TableSchema(StringTable.hex(-1536197976), bez.uqs, StringTable.hex(-1536181918), new bii[] {
        new bii(StringTable.hex(-1536172098),bez.uef,StringTable.hex(-1536237274),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536198074),bez.tyb,StringTable.hex(-1536236573),ColumnType.Int,NoUnit),
        new bii(StringTable.hex(-1536197900),bez.uyq,StringTable.hex(-1536236915),ColumnType.DateTime, NoUnit),
        new bii(StringTable.hex(-1536198125),bez.uys,StringTable.hex(-1536236866),ColumnType.DateTime, NoUnit)
    });

        /// <summary>
        /// Same column list as Table13. Changing a shared column here does not change the others,
        /// because each initializer constructs its own bii objects.
        /// </summary>
        private static readonly TableSchema Table14 = new TableSchema(StringTable.hex(-1536175807), bez.uqt, StringTable.hex(-1536181588), new bii[] {
        new bii(StringTable.hex(-1536172098),bez.uef,StringTable.hex(-1536237274),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536198074),bez.tyb,StringTable.hex(-1536236573),ColumnType.Int,NoUnit),
        new bii(StringTable.hex(-1536197900),bez.uyq,StringTable.hex(-1536236915),ColumnType.DateTime, NoUnit),
        new bii(StringTable.hex(-1536198125),bez.uys,StringTable.hex(-1536236866),ColumnType.DateTime, NoUnit)
    });

        /// <summary>
        /// Same four columns as Table13 and Table14, under its own name key -1536172159 and source
        /// bez.uqu.
        /// </summary>
        private static readonly TableSchema Table15 = new TableSchema(StringTable.hex(-1536172159), bez.uqu, StringTable.hex(-1536181631), new bii[] {
        new bii(StringTable.hex(-1536172098),bez.uef,StringTable.hex(-1536237274),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536198074),bez.tyb,StringTable.hex(-1536236573),ColumnType.Int,NoUnit),
        new bii(StringTable.hex(-1536197900),bez.uyq,StringTable.hex(-1536236915),ColumnType.DateTime, NoUnit),
        new bii(StringTable.hex(-1536198125),bez.uys,StringTable.hex(-1536236866),ColumnType.DateTime, NoUnit)
    });

        /// <summary>
        /// Reuses the ueh column with title -1536213673 from Table01, and adds an Int column (upk)
        /// that no other table uses.
        /// </summary>
        private static readonly TableSchema Table16 = new TableSchema(StringTable.hex(-1536197936), bez.uqm, StringTable.hex(-1536181844), new bii[] {
        new bii(StringTable.hex(-1536172098),bez.uef,StringTable.hex(-1536237274),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536172280),bez.uee,StringTable.hex(-1536236589),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536172437),bez.uoz,StringTable.hex(-1536236895),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536172169),bez.ueh,StringTable.hex(-1536213673),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536197703),bez.upk,StringTable.hex(-1536236474),ColumnType.Int,NoUnit),
        new bii(StringTable.hex(-1536198074),bez.tyb,StringTable.hex(-1536236573),ColumnType.Int,NoUnit),
        new bii(StringTable.hex(-1536197900),bez.uyq,StringTable.hex(-1536236915),ColumnType.DateTime, NoUnit),
        new bii(StringTable.hex(-1536198125),bez.uys,StringTable.hex(-1536236866),ColumnType.DateTime, NoUnit)
    });

        /// <summary>
        /// The last of the four tables that share the minimal four-column list. FindTable reaches
        /// it through key -1536172458.
        /// </summary>
        private static readonly TableSchema Table17 = new TableSchema(StringTable.hex(-1536172458), bez.uqx, StringTable.hex(-1536181546), new bii[] {
        new bii(StringTable.hex(-1536172098),bez.uef,StringTable.hex(-1536237274),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536198074),bez.tyb,StringTable.hex(-1536236573),ColumnType.Int,NoUnit),
        new bii(StringTable.hex(-1536197900),bez.uyq,StringTable.hex(-1536236915),ColumnType.DateTime, NoUnit),
        new bii(StringTable.hex(-1536198125),bez.uys,StringTable.hex(-1536236866),ColumnType.DateTime, NoUnit)
    });

        /// <summary>
        /// Its tyb column uses title -1536236098 rather than the -1536236573 that every other tyb
        /// column uses. Its upv and upw Int columns match Table11's in key, source, type and title.
        /// </summary>
        private static readonly TableSchema Table18 = new TableSchema(StringTable.hex(-1536174827), bez.uqo, StringTable.hex(-1536182000), new bii[] {
        new bii(StringTable.hex(-1536172098),bez.uef,StringTable.hex(-1536237274),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536174845),bez.upt,StringTable.hex(-1536236437),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536174728),bez.upu,StringTable.hex(-1536236131),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536167719),bez.upv,StringTable.hex(-1536236406),ColumnType.Int,NoUnit),
        new bii(StringTable.hex(-1536167724),bez.upw,StringTable.hex(-1536236411),ColumnType.Int,NoUnit),
        new bii(StringTable.hex(-1536197745),bez.upx,StringTable.hex(-1536236381),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536174729),bez.ups,StringTable.hex(-1536236147),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536198074),bez.tyb,StringTable.hex(-1536236098),ColumnType.Int,NoUnit),
        new bii(StringTable.hex(-1536197900),bez.uyq,StringTable.hex(-1536236915),ColumnType.DateTime, NoUnit),
        new bii(StringTable.hex(-1536198125),bez.uys,StringTable.hex(-1536236866),ColumnType.DateTime, NoUnit)
    });

        /// <summary>
        /// The only table with Bool columns (six of them), plus a third DateTime column (vay) that
        /// sits before the usual DateTime pair. It has no tyb column.
        /// </summary>
        private static readonly TableSchema Table19 = new TableSchema(StringTable.hex(-1536167787), bez.vao, StringTable.hex(-1536226541), new bii[] {
        new bii(StringTable.hex(-1536172098),bez.uef,StringTable.hex(-1536237274),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536164503),bez.vap,StringTable.hex(-1536236128),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536172169),bez.ueh,StringTable.hex(-1536213673),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536167808),bez.vaq,StringTable.hex(-1536236080),ColumnType.Bool,NoUnit),
        new bii(StringTable.hex(-1536172240),bez.ueg,StringTable.hex(-1536237231),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536172163),new bnv.bnw(StringTable.hex(-1536172163)),StringTable.hex(-1536172163),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536167748),bez.vas,StringTable.hex(-1536213824),ColumnType.String,NoUnit),
        new bii(StringTable.hex(-1536164200),bez.vat,StringTable.hex(-1536236081),ColumnType.Bool,NoUnit),
        new bii(StringTable.hex(-1536164209),bez.vau,StringTable.hex(-1536236041),ColumnType.Bool,NoUnit),
        new bii(StringTable.hex(-1536164184),bez.vav,StringTable.hex(-1536236271),ColumnType.Bool,NoUnit),
        new bii(StringTable.hex(-1536164130),bez.vaw,StringTable.hex(-1536236232),ColumnType.Bool,NoUnit),
        new bii(StringTable.hex(-1536164147),bez.vax,StringTable.hex(-1536236233),ColumnType.Bool,NoUnit),
        new bii(StringTable.hex(-1536163866),bez.vay,StringTable.hex(-1536226500),ColumnType.DateTime, NoUnit),
        new bii(StringTable.hex(-1536197900),bez.uyq,StringTable.hex(-1536236915),ColumnType.DateTime, NoUnit),
        new bii(StringTable.hex(-1536198125),bez.uys,StringTable.hex(-1536236866),ColumnType.DateTime, NoUnit)
    });

        /// <summary>
        /// An empty column array, not null. Iterating Columns yields nothing, and FindColumn on
        /// this table always returns null for any name.
        /// </summary>
        private static readonly TableSchema Table20 = new TableSchema(StringTable.hex(-1536172504), bez.urc, StringTable.hex(-1536166066), new bii[] {
    });

        /// <summary>
        /// Scans Columns in stored order and returns the first entry whose whb equals name. If two
        /// entries shared a whb, only the earlier would ever be found.
        /// </summary>
        public bii FindColumn(string name)
        {
            foreach (bii column in this.Columns)
            {
                // Uses string ==, which compares contents ordinally and case-sensitively. A null
                // name therefore matches only an entry whose whb is null, and never throws.
                if (column.whb == name)
                    return column;
            }
            // Reached when no entry matches, including every call on Table20, so callers must
            // check for null.
            return null;
        }

        /// <summary>
        /// An iterator, so nothing runs until the sequence is enumerated, and each enumeration
        /// starts over from the first yield. It returns the shared static instances, never copies.
        /// </summary>
        public static IEnumerable<TableSchema> EnumerateTables()
        {
            // The yield order is fixed and is not the numeric order of the field names. For
            // example, Table04 comes second and Table05 comes eighteenth. Callers that list tables
            // will see them in this order.
            yield return Table01;
            yield return Table04;
            yield return Table02;
            yield return Table03;
            yield return Table06;
            yield return Table07;
            yield return Table10;
            yield return Table08;
            yield return Table09;
            yield return Table13;
            yield return Table11;
            yield return Table12;
            yield return Table14;
            yield return Table15;
            yield return Table17;
            yield return Table18;
            yield return Table16;
            yield return Table05;
            yield return Table19;
            // Each of the twenty fields is yielded exactly once, and Table20 is included even
            // though it has no columns.
            yield return Table20;
        }

        /// <summary>
        /// Returns the static instance whose constructor received the same StringTable.hex argument
        /// as the matching branch below. Every table is reachable, and the branches are checked in
        /// a different order from EnumerateTables.
        /// </summary>
        public static TableSchema FindTable(string name)
        {
            // A null name skips every comparison and falls through to return null, instead of
            // comparing null against each key.
            if (name != null)
            {
                // Each branch calls StringTable.hex again rather than reading the table's Name
                // field. A key changed in an initializer must therefore be changed in its branch
                // too, or that table becomes unreachable by name.
                if (name == StringTable.hex(-1536197959))
                    return Table01;
                if (name == StringTable.hex(-1536174634))
                    return Table04;
                if (name == StringTable.hex(-1536175446))
                    return Table02;
                if (name == StringTable.hex(-1536172476))
                    return Table03;
                if (name == StringTable.hex(-1536172720))
                    return Table05;
                if (name == StringTable.hex(-1536193229))
                    return Table10;
                if (name == StringTable.hex(-1536174745))
                    return Table06;
                if (name == StringTable.hex(-1536197936))
                    return Table16;
                if (name == StringTable.hex(-1536172260))
                    return Table08;
                if (name == StringTable.hex(-1536172071))
                    return Table09;
                if (name == StringTable.hex(-1536197976))
                    return Table13;
                if (name == StringTable.hex(-1536175807))
                    return Table14;
                if (name == StringTable.hex(-1536172159))
                    return Table15;
                if (name == StringTable.hex(-1536172458))
                    return Table17;
                if (name == StringTable.hex(-1536174827))
                    return Table18;
                // Table07 is checked sixteenth here, although it is yielded sixth by
                // EnumerateTables. The branch order only matters if two keys produced equal
                // strings, in which case the earlier branch wins.
                if (name == StringTable.hex(-1536175859))
                    return Table07;
                if (name == StringTable.hex(-1536197980))
                    return Table11;
                if (name == StringTable.hex(-1536175747))
                    return Table12;
                if (name == StringTable.hex(-1536167787))
                    return Table19;
                // The last branch. Table20 can be found by name like any other table, and callers
                // then get an instance whose Columns array is empty.
                if (name == StringTable.hex(-1536172504))
                    return Table20;
            }
            // Returned for a null name or for any string that matches none of the twenty keys. The
            // comparison is case-sensitive, so a name that differs only in letter case also ends
            // here.
            return null;
        }
    }
