/*
 * Upgrades a database by handing RunStep a long, fixed chain of step bodies, each a delegate that
 * takes a MigrationContext and issues statements whose text comes from StringTable.hex. Most
 * bodies pass a single string to moh. The others seed and extend a type and field catalogue
 * through InsertTypeRow and InsertFieldRow, or walk the sixteen names from TableNames. Some
 * recreate views through CreateView, and one runs a batch through ExecuteStatements. Transactions
 * come from either BeginTransaction or mof and are passed explicitly to every call made inside
 * them. Each body that opens one commits it as its last action on every path, so an exception
 * before that leaves the using block to dispose it uncommitted. Later steps read what earlier ones
 * wrote, such as the seeded field rows that MigrateColumn counts and shifts.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;

/// <summary>
/// Runs the database upgrade as an ordered chain of steps. Each step is handed to RunStep together with
/// newVer, its own key string, the step body, the connection and a second string. Steps depend on
/// the ones before them (columns added earlier are read later, catalogue rows seeded before they
/// are amended), so keep new steps in place and do not reorder existing ones.
/// </summary>
internal sealed class SchemaMigration : MigrationBase
{
    /// <summary>
    /// Every RunStep call below registers and runs one step in source order. The ordering is the
    /// contract: moving a call changes which schema a later step sees.
    /// </summary>
    protected override void ApplySchema(MigrationContext conn, Version newVer)
    {
        // Every call passes the same newVer and conn, and only the key string, the body and the
        // trailing string change between calls. Method groups such as Step01 and inline lambdas
        // both convert to ActionStep because each takes one MigrationContext. A body can therefore
        // move between the two forms without changing anything else at its call site.
        RunStep(newVer, StringTable.hex(-1536181518), new MigrationBase.ActionStep(Step01), conn, StringTable.hex(-1536181521));
        RunStep(newVer, StringTable.hex(-1536181710), new MigrationBase.ActionStep(Step02), conn, StringTable.hex(-1536181713));
        RunStep(newVer, StringTable.hex(-1536181634), new MigrationBase.ActionStep(Step03), conn, StringTable.hex(-1536181654));
        // Step04 is the only StepNN method that makes more than one call. Each of the other StepNN
        // methods passes exactly one fixed string to moh, moj or mol, so this step alone can stop
        // partway through its own body.
        RunStep(newVer, StringTable.hex(-1536181317), new MigrationBase.ActionStep(Step04), conn, StringTable.hex(-1536181321));
        // Inline steps with a single moh call behave like the StepNN methods. They are written
        // inline only because they have no other body.
        RunStep(newVer, StringTable.hex(-1536181264), new MigrationBase.ActionStep((db) =>
        {
            // Inline bodies use only their own db parameter and never the outer conn. The context
            // they act on is therefore whatever RunStep hands to the delegate, not necessarily the
            // variable captured at this call site.
            db.moh(StringTable.hex(-1536205428));
        }), conn, StringTable.hex(-1536181267));
        RunStep(newVer, StringTable.hex(-1536181441), new MigrationBase.ActionStep(Step05), conn, StringTable.hex(-1536181460));
        RunStep(newVer, StringTable.hex(-1536181434), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536205283));
        }), conn, StringTable.hex(-1536181389));
        RunStep(newVer, StringTable.hex(-1536181115), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536204805));
        }), conn, StringTable.hex(-1536181070));
        RunStep(newVer, StringTable.hex(-1536181000), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536208675));
        }), conn, StringTable.hex(-1536181003));
        RunStep(newVer, StringTable.hex(-1536181192), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536208499));
        }), conn, StringTable.hex(-1536181195));
        RunStep(newVer, StringTable.hex(-1536181128), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536208396));
        }), conn, StringTable.hex(-1536181131));
        RunStep(newVer, StringTable.hex(-1536180801), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536208155));
        }), conn, StringTable.hex(-1536180820));
        RunStep(newVer, StringTable.hex(-1536180752), new MigrationBase.ActionStep(Step06), conn, StringTable.hex(-1536180755));
        RunStep(newVer, StringTable.hex(-1536180943), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536208072));
        }), conn, StringTable.hex(-1536180946));
        RunStep(newVer, StringTable.hex(-1536180875), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536207618));
        }), conn, StringTable.hex(-1536180894));
        RunStep(newVer, StringTable.hex(-1536180567), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536207779));
        }), conn, StringTable.hex(-1536180570));
        RunStep(newVer, StringTable.hex(-1536180490), new MigrationBase.ActionStep(Step07), conn, StringTable.hex(-1536180509));
        RunStep(newVer, StringTable.hex(-1536180685), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536207211));
        }), conn, StringTable.hex(-1536180704));
        RunStep(newVer, StringTable.hex(-1536180609), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536207265));
        }), conn, StringTable.hex(-1536180628));
        RunStep(newVer, StringTable.hex(-1536180293), new MigrationBase.ActionStep(Step08), conn, StringTable.hex(-1536180312));
        RunStep(newVer, StringTable.hex(-1536180227), new MigrationBase.ActionStep(Step09), conn, StringTable.hex(-1536180246));
        RunStep(newVer, StringTable.hex(-1536180417), new MigrationBase.ActionStep(Step10), conn, StringTable.hex(-1536180436));
        RunStep(newVer, StringTable.hex(-1536180354), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536202716));
        }), conn, StringTable.hex(-1536180373));
        RunStep(newVer, StringTable.hex(-1536184131), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536202359));
        }), conn, StringTable.hex(-1536184150));
        RunStep(newVer, StringTable.hex(-1536184069), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536202395));
        }), conn, StringTable.hex(-1536184088));
        RunStep(newVer, StringTable.hex(-1536184263), new MigrationBase.ActionStep(Step11), conn, StringTable.hex(-1536184266));
        RunStep(newVer, StringTable.hex(-1536184197), new MigrationBase.ActionStep(Step12), conn, StringTable.hex(-1536184216));
        RunStep(newVer, StringTable.hex(-1536183875), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536201895));
        }), conn, StringTable.hex(-1536183894));
        RunStep(newVer, StringTable.hex(-1536183812), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536201714));
        }), conn, StringTable.hex(-1536183831));
        RunStep(newVer, StringTable.hex(-1536184005), new MigrationBase.ActionStep(Step13), conn, StringTable.hex(-1536184024));
        RunStep(newVer, StringTable.hex(-1536183943), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536201456));
        }), conn, StringTable.hex(-1536183946));
        RunStep(newVer, StringTable.hex(-1536183673), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536201405));
        }), conn, StringTable.hex(-1536183628));
        RunStep(newVer, StringTable.hex(-1536183612), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536200992));
        }), conn, StringTable.hex(-1536183567));
        RunStep(newVer, StringTable.hex(-1536183807), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536201135));
        }), conn, StringTable.hex(-1536183746));
        RunStep(newVer, StringTable.hex(-1536183744), new MigrationBase.ActionStep(Step14), conn, StringTable.hex(-1536183683));
        RunStep(newVer, StringTable.hex(-1536183409), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536200922));
        }), conn, StringTable.hex(-1536183364));
        RunStep(newVer, StringTable.hex(-1536183357), new MigrationBase.ActionStep(Step15), conn, StringTable.hex(-1536183312));
        RunStep(newVer, StringTable.hex(-1536183545), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536204721));
        }), conn, StringTable.hex(-1536183500));
        RunStep(newVer, StringTable.hex(-1536183427), new MigrationBase.ActionStep(Step16), conn, StringTable.hex(-1536183446));
        RunStep(newVer, StringTable.hex(-1536183117), new MigrationBase.ActionStep(Step17), conn, StringTable.hex(-1536183136));
        RunStep(newVer, StringTable.hex(-1536183049), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536204282));
        }), conn, StringTable.hex(-1536183068));
        // This step passes string.Empty as its last argument, unlike every other step. Keep it if
        // the step is moved.
        RunStep(newVer, StringTable.hex(-1536183253), new MigrationBase.ActionStep(Step18), conn, string.Empty);
        RunStep(newVer, StringTable.hex(-1536183208), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536203847));
        }), conn, StringTable.hex(-1536183211));
        RunStep(newVer, StringTable.hex(-1536183193), new MigrationBase.ActionStep(Step19), conn, StringTable.hex(-1536182892));
        RunStep(newVer, StringTable.hex(-1536182874), new MigrationBase.ActionStep(Step20), conn, StringTable.hex(-1536182829));
        RunStep(newVer, StringTable.hex(-1536183014), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536203745));
        }), conn, StringTable.hex(-1536183017));
        RunStep(newVer, StringTable.hex(-1536182952), new MigrationBase.ActionStep(Step21), conn, StringTable.hex(-1536182955));
        RunStep(newVer, StringTable.hex(-1536182940), new MigrationBase.ActionStep(Step22), conn, StringTable.hex(-1536182639));
        RunStep(newVer, StringTable.hex(-1536182609), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536203325));
        }), conn, StringTable.hex(-1536182563));
        RunStep(newVer, StringTable.hex(-1536182547), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536203479));
        }), conn, StringTable.hex(-1536182757));
        RunStep(newVer, StringTable.hex(-1536182730), new MigrationBase.ActionStep(Step23), conn, StringTable.hex(-1536182749));
        RunStep(newVer, StringTable.hex(-1536182715), new MigrationBase.ActionStep(Step24), conn, StringTable.hex(-1536182670));
        // Two calls run in sequence inside one step, with no shared transaction. If the second
        // fails, the effect of the first remains.
        RunStep(newVer, StringTable.hex(-1536182342), new MigrationBase.ActionStep((db) =>
        {
            // Runs before the moh call below, which may depend on its result.
            db.__n71597ee14e74c5159ef71043(StringTable.hex(-1536182166), StringTable.hex(-1536203199));
            db.moh(StringTable.hex(-1536202855));
        }), conn, StringTable.hex(-1536182360));
        RunStep(newVer, StringTable.hex(-1536182286), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536202810));
        }), conn, StringTable.hex(-1536182290));
        RunStep(newVer, StringTable.hex(-1536182487), new MigrationBase.ActionStep(Step25), conn, StringTable.hex(-1536182489));
        RunStep(newVer, StringTable.hex(-1536182431), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536202882));
        }), conn, StringTable.hex(-1536210785));
        RunStep(newVer, StringTable.hex(-1536210782), new MigrationBase.ActionStep(Step26), conn, StringTable.hex(-1536210736));
        // Seeding must come before every step that reads or extends these rows. AddTypeDefinition
        // adds a further type after it, and both MigrateColumn steps count and shift its field
        // rows. The position-8 insert further down also lands among the ten fields seeded for type
        // -1536172260. Moving this call below any of those steps changes what they find.
        RunStep(newVer, StringTable.hex(-1536210920), new MigrationBase.ActionStep(SeedTypeDefinitions), conn, StringTable.hex(-1536210922));
        // AlterTables is the first of four steps that walk TableNames. It and the inline step
        // right after it each keep all their per-table statements in one transaction. The two
        // later loops issue one statement per table with no enclosing transaction, so those two
        // can stop halfway.
        RunStep(newVer, StringTable.hex(-1536210852), new MigrationBase.ActionStep(AlterTables), conn, StringTable.hex(-1536210870));
        // Runs one fixed statement and then two statements for each table name, all in one
        // transaction. Either every table is changed or, on any failure, none is. The transaction
        // is disposed without Commit, which rolls it back.
        RunStep(newVer, StringTable.hex(-1536210842), new MigrationBase.ActionStep((db) =>
        {
            using (var transaction = db.BeginTransaction())
            {
                // The fixed statement runs first. With sixteen names the loop then adds 32
                // statements, two per name, for 33 in this transaction. Commit is reached only
                // after every one of them has returned, so an exception at any table leaves all 33
                // uncommitted.
                db.mok(StringTable.hex(-1536197493), transaction);
                // TableNames is re-enumerated here, so the same fixed list and order are used as
                // in AlterTables and UpdateEachTable.
                foreach (var name in TableNames())
                {
                    // Each table name is spliced into the statement text twice, once per
                    // placeholder gap. Names come only from TableNames, never from input.
                    db.mok(StringTable.hex(-1536197422) + name + StringTable.hex(-1536197440) + name + StringTable.hex(-1536197590), transaction);
                    // This call differs from the previous one only in its middle fragment,
                    // -1536197537 instead of -1536197440. Its leading fragment, -1536197422, is
                    // the same one CreateView places before the view name in the second statement
                    // it issues for SqlServerTarget.
                    db.mok(StringTable.hex(-1536197422) + name + StringTable.hex(-1536197537) + name + StringTable.hex(-1536197590), transaction);
                }
                transaction.Commit();
            }
        }), conn, StringTable.hex(-1536210540));
        // Two statements without a transaction. If the second fails, the first has still been
        // applied.
        RunStep(newVer, StringTable.hex(-1536210525), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536197241));
            db.moh(StringTable.hex(-1536196941));
        }), conn, StringTable.hex(-1536210479));
        RunStep(newVer, StringTable.hex(-1536210460), new MigrationBase.ActionStep(Step27), conn, StringTable.hex(-1536210670));
        RunStep(newVer, StringTable.hex(-1536210653), new MigrationBase.ActionStep(Step28), conn, StringTable.hex(-1536210607));
        RunStep(newVer, StringTable.hex(-1536210589), new MigrationBase.ActionStep((db) =>
        {
            // MigrateColumn uses moj as its probe and reads a thrown exception as failure. This
            // step, like the other moj steps nearby, has no catch around the call, so an exception
            // leaves the body and reaches RunStep unhandled.
            db.moj(StringTable.hex(-1536200477));
        }), conn, StringTable.hex(-1536210287));
        RunStep(newVer, StringTable.hex(-1536210271), new MigrationBase.ActionStep(Step29), conn, StringTable.hex(-1536210209));
        RunStep(newVer, StringTable.hex(-1536210197), new MigrationBase.ActionStep((db) =>
        {
            // mol takes two strings. In its other two uses, in Step30 and in a later inline step,
            // the second string is a name from TableNames. This call's second string, -1536200443,
            // is not one of those sixteen names.
            db.mol(StringTable.hex(-1536200419), StringTable.hex(-1536200443));
        }), conn, StringTable.hex(-1536210407));
        RunStep(newVer, StringTable.hex(-1536210389), new MigrationBase.ActionStep((db) =>
        {
            db.moj(StringTable.hex(-1536200407));
        }), conn, StringTable.hex(-1536210343));
        // Runs one statement per table, each on its own with no enclosing transaction. A failure
        // midway leaves the earlier tables changed.
        RunStep(newVer, StringTable.hex(-1536210332), new MigrationBase.ActionStep((db) =>
        {
            // TableNames is enumerated afresh here and yields the same sixteen names in the same
            // order as in AlterTables and the transactional loop above. A table that fails here
            // has its predecessors already changed.
            foreach (var text in TableNames())
            {
                // Each text is the shared fragment -1536197846, then the table name, then
                // -1536200026. UpdateEachTable, the step right after this one, uses the same
                // leading fragment with the tail -1536199958. Together the two steps issue 32
                // separate statements, each standing alone.
                db.moh(StringTable.hex(-1536197846) + text + StringTable.hex(-1536200026));
            }
        }), conn, StringTable.hex(-1536210030));
        RunStep(newVer, StringTable.hex(-1536210008), new MigrationBase.ActionStep(UpdateEachTable), conn, StringTable.hex(-1536210010));
        RunStep(newVer, StringTable.hex(-1536209935), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536200141));
        }), conn, StringTable.hex(-1536209937));
        RunStep(newVer, StringTable.hex(-1536210124), new MigrationBase.ActionStep((db) =>
        {
            db.moj(StringTable.hex(-1536199858));
        }), conn, StringTable.hex(-1536210142));
        RunStep(newVer, StringTable.hex(-1536210059), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536199627));
        }), conn, StringTable.hex(-1536210077));
        RunStep(newVer, StringTable.hex(-1536209742), new MigrationBase.ActionStep(Step30), conn, StringTable.hex(-1536209760));
        RunStep(newVer, StringTable.hex(-1536209675), new MigrationBase.ActionStep(Step31), conn, StringTable.hex(-1536209693));
        RunStep(newVer, StringTable.hex(-1536209880), new MigrationBase.ActionStep(Step32), conn, StringTable.hex(-1536209882));
        RunStep(newVer, StringTable.hex(-1536209820), new MigrationBase.ActionStep((db) =>
        {
            db.moj(StringTable.hex(-1536198954));
        }), conn, StringTable.hex(-1536209518));
        RunStep(newVer, StringTable.hex(-1536209442), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536198706));
        }), conn, StringTable.hex(-1536209460));
        RunStep(newVer, StringTable.hex(-1536209644), new MigrationBase.ActionStep((db) =>
        {
            // The second string here, -1536182227, is the second name that TableNames yields.
            // Step30 passes the first name, -1536182266, in the same position, so both mol calls
            // are tied to tables the per-table loops also change.
            db.mol(StringTable.hex(-1536198887), StringTable.hex(-1536182227));
        }), conn, StringTable.hex(-1536209662));
        RunStep(newVer, StringTable.hex(-1536209600), new MigrationBase.ActionStep(Step33), conn, StringTable.hex(-1536209538));
        RunStep(newVer, StringTable.hex(-1536209220), new MigrationBase.ActionStep(Step34), conn, StringTable.hex(-1536209238));
        RunStep(newVer, StringTable.hex(-1536209165), new MigrationBase.ActionStep(Step35), conn, StringTable.hex(-1536209183));
        RunStep(newVer, StringTable.hex(-1536209365), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536227100));
        }), conn, StringTable.hex(-1536209319));
        // Copies a name-by-key mapping from one query into an update, all in one transaction.
        RunStep(newVer, StringTable.hex(-1536209302), new MigrationBase.ActionStep((db) =>
        {
            // The read and all the updates share this one transaction. None of the updates is kept
            // unless the Commit after the update loop is reached, and any exception from the
            // reader or from an update leaves the transaction disposed uncommitted.
            using (var transaction = db.BeginTransaction())
            {
                // Holds only one name per integer key. Duplicate keys from the reader are dropped,
                // keeping the first row read, so the result depends on the query's row order.
                var names = new Dictionary<int, string>();
                // CreateStatement ties the command to the transaction at creation. The text is set
                // on the next line, and only then does mzf open the reader whose rows fill the
                // dictionary.
                using (SqlStatement statement = db.CreateStatement(transaction))
                {
                    statement.__n88d3d9e032d90c384cad8528(StringTable.hex(-1536227295));
                    using (var reader = statement.mzf())
                    {
                        while (reader.Read())
                        {
                            // Column 0 must be a string and column 1 an int. A NULL in either
                            // makes GetString or GetInt32 throw, which aborts and rolls back the
                            // whole step.
                            var text = reader.GetString(0);
                            var key = reader.GetInt32(1);
                            // Checking ContainsKey before Add keeps Dictionary.Add from throwing
                            // on a repeated key. For example, rows (a, 5), (b, 5), (c, 7) leave
                            // the map with 5 mapped to a and 7 mapped to c, and the row b is
                            // dropped without error.
                            if (!names.ContainsKey(key))
                            {
                                names.Add(key, text);
                            }
                        }
                    }
                }
                // The reader above is fully disposed before this second statement opens on the
                // same transaction. Some providers allow only one open reader per connection.
                using (var statement = db.CreateStatement(transaction))
                {
                    statement.__n88d3d9e032d90c384cad8528(StringTable.hex(-1536227220));
                    // The value parameter is sized 255. Longer names are sent as the provider
                    // handles an over-length parameter.
                    var valueParam = statement.__n25a3bb80278f6f86151dfece(255);
                    // The value parameter is created before the key parameter here.
                    // InsertDefaultValues and the settings step at the end of ApplySchema do the
                    // reverse and create the key first. Keep this creation order in step with the
                    // update text if either is edited.
                    var keyParam = statement.__ncef249dde515310c7dba240b();
                    // One prepared statement is reused for every pair: only the parameter values
                    // change between executions. Zero pairs means nothing is updated and the
                    // commit is empty.
                    foreach (var keyValuePair in names)
                    {
                        // kbf sets the integer key and xio sets the string. For the example map
                        // above, mze runs exactly twice, once with 5 and a and once with 7 and c.
                        // Each execution reuses the same statement object.
                        keyParam.kbf(keyValuePair.Key);
                        valueParam.xio(keyValuePair.Value);
                        statement.mze();
                    }
                }
                // Commit is reached only if every mze above returned. An exception from any of
                // them leaves the using block to dispose the transaction uncommitted, which
                // discards every update made in this step.
                transaction.Commit();
            }
        }), conn, StringTable.hex(-1536209000));
        RunStep(newVer, StringTable.hex(-1536208982), new MigrationBase.ActionStep(Step36), conn, StringTable.hex(-1536208985));
        RunStep(newVer, StringTable.hex(-1536208906), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536226803));
        }), conn, StringTable.hex(-1536208925));
        // AddTypeDefinition runs after seeding, so types 0 to 18 are already present when it reads
        // the id for its new type. The id comes from a query, not from a constant.
        RunStep(newVer, StringTable.hex(-1536209102), new MigrationBase.ActionStep(AddTypeDefinition), conn, StringTable.hex(-1536209120));
        // In the seeded rows, type -1536172071 already lists column -1536172076 at position 1.
        // When the probe fails and the copy runs, a count query matching that type and column
        // therefore finds it. MigrateColumn then commits the copy without shifting positions or
        // inserting a field row.
        RunStep(newVer, StringTable.hex(-1536209027), new MigrationBase.ActionStep((db) =>
        {
            // Moves a renamed column for one table and registers it in the field catalogue at
            // position 1. MigrateColumn returns early if the column is already there, so rerunning
            // is harmless.
            MigrateColumn(db, StringTable.hex(-1536181769), StringTable.hex(-1536226316), StringTable.hex(-1536226336), StringTable.hex(-1536172071), StringTable.hex(-1536172076), StringTable.hex(-1536197940), 1);
        }), conn, StringTable.hex(-1536209044));
        // This step must stay after AddTypeDefinition. MigrateColumnStep binds the type and column
        // pair that AddTypeDefinition inserted at position 12, so its count check depends on those
        // rows already being there.
        RunStep(newVer, StringTable.hex(-1536212816), new MigrationBase.ActionStep(MigrateColumnStep), conn, StringTable.hex(-1536212817));
        // Tries moj first. Any exception from it, of any type, makes the step fall back to moh
        // with a different statement. The first statement's failure is never reported.
        RunStep(newVer, StringTable.hex(-1536212757), new MigrationBase.ActionStep((db) =>
        {
            try
            {
                db.moj(StringTable.hex(-1536225891));
            }
            catch
            {
                // The fallback runs only after moj has thrown. If the fallback also throws, that
                // exception leaves the body, and the first exception is lost.
                db.moh(StringTable.hex(-1536225861));
            }
        }), conn, StringTable.hex(-1536212966));
        RunStep(newVer, StringTable.hex(-1536212943), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536225938));
        }), conn, StringTable.hex(-1536212960));
        RunStep(newVer, StringTable.hex(-1536212866), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536225734));
        }), conn, StringTable.hex(-1536212883));
        RunStep(newVer, StringTable.hex(-1536212546), new MigrationBase.ActionStep(Step37), conn, StringTable.hex(-1536212563));
        RunStep(newVer, StringTable.hex(-1536212481), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536225457));
        }), conn, StringTable.hex(-1536212498));
        RunStep(newVer, StringTable.hex(-1536212676), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536229143));
        }), conn, StringTable.hex(-1536212693));
        RunStep(newVer, StringTable.hex(-1536212669), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536228979));
        }), conn, StringTable.hex(-1536212622));
        RunStep(newVer, StringTable.hex(-1536212337), new MigrationBase.ActionStep(Step38), conn, StringTable.hex(-1536212290));
        RunStep(newVer, StringTable.hex(-1536212288), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536228757));
        }), conn, StringTable.hex(-1536212225));
        // RunStatementBatch sends its fixed statements through ExecuteStatements, which it alone
        // calls. The whole batch therefore lands in a single transaction of its own.
        RunStep(newVer, StringTable.hex(-1536212465), new MigrationBase.ActionStep(RunStatementBatch), conn, StringTable.hex(-1536212418));
        RunStep(newVer, StringTable.hex(-1536212407), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536218565));
        }), conn, StringTable.hex(-1536212360));
        RunStep(newVer, StringTable.hex(-1536212065), new MigrationBase.ActionStep(Step39), conn, StringTable.hex(-1536212082));
        RunStep(newVer, StringTable.hex(-1536212008), new MigrationBase.ActionStep(Step40), conn, StringTable.hex(-1536212009));
        RunStep(newVer, StringTable.hex(-1536212200), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536217461));
        }), conn, StringTable.hex(-1536212201));
        RunStep(newVer, StringTable.hex(-1536212133), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536217356));
        }), conn, StringTable.hex(-1536212150));
        // Step41 passes key -1536217503 to moh. The six-statement transaction step further down
        // runs the same key again through moi as its final statement, so these two steps share one
        // statement text.
        RunStep(newVer, StringTable.hex(-1536211810), new MigrationBase.ActionStep(Step41), conn, StringTable.hex(-1536211827));
        RunStep(newVer, StringTable.hex(-1536211756), new MigrationBase.ActionStep(Step42), conn, StringTable.hex(-1536211773));
        RunStep(newVer, StringTable.hex(-1536211941), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536220958));
        }), conn, StringTable.hex(-1536211958));
        RunStep(newVer, StringTable.hex(-1536211931), new MigrationBase.ActionStep(Step43), conn, StringTable.hex(-1536211884));
        RunStep(newVer, StringTable.hex(-1536211859), new MigrationBase.ActionStep(Step44), conn, StringTable.hex(-1536211556));
        RunStep(newVer, StringTable.hex(-1536211544), new MigrationBase.ActionStep(Step45), conn, StringTable.hex(-1536211545));
        RunStep(newVer, StringTable.hex(-1536211457), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536220636));
        }), conn, StringTable.hex(-1536211474));
        RunStep(newVer, StringTable.hex(-1536211706), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536220398));
        }), conn, StringTable.hex(-1536211659));
        RunStep(newVer, StringTable.hex(-1536211636), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536220063));
        }), conn, StringTable.hex(-1536211589));
        RunStep(newVer, StringTable.hex(-1536211325), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536219856));
        }), conn, StringTable.hex(-1536211278));
        RunStep(newVer, StringTable.hex(-1536211263), new MigrationBase.ActionStep(Step46), conn, StringTable.hex(-1536211216));
        RunStep(newVer, StringTable.hex(-1536211450), new MigrationBase.ActionStep(Step47), conn, StringTable.hex(-1536211403));
        RunStep(newVer, StringTable.hex(-1536211334), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536214955));
        }), conn, StringTable.hex(-1536211351));
        RunStep(newVer, StringTable.hex(-1536211018), new MigrationBase.ActionStep(Step48), conn, StringTable.hex(-1536211035));
        // All six statements share one transaction, so their order matters within it: later
        // statements see the effects of earlier ones before commit.
        RunStep(newVer, StringTable.hex(-1536210954), new MigrationBase.ActionStep((db) =>
        {
            using (var transaction = db.BeginTransaction())
            {
                // The key -1536214385 is reused twice more. It is the second input to the text
                // built later in this transaction, and it is a view name that the view step
                // recreates with the true flag.
                db.__nd3a262e38490bfa420023ea9(StringTable.hex(-1536214385), StringTable.hex(-1536214358), transaction);
                // moi and mok both take the transaction, and this step mixes them. moi is used for
                // the second and sixth statements, mok for the three in between. All of them
                // commit or roll back together.
                db.moi(StringTable.hex(-1536214327), transaction);
                db.mok(StringTable.hex(-1536214462), transaction);
                db.mok(StringTable.hex(-1536214030), transaction);
                // The statement text is built by the context from two strings at run time rather
                // than taken as a constant.
                db.mok(db.__n7625aa4b96437c0640026bd0(StringTable.hex(-1536214264), StringTable.hex(-1536214385)), transaction);
                // Step41 already passed this key to moh earlier in the chain. Here it runs again
                // inside this transaction, after the statement that was built at run time.
                db.moi(StringTable.hex(-1536217503), transaction);
                transaction.Commit();
            }
        }), conn, StringTable.hex(-1536210973));
        // Adds a field row for type table entry -1536172260 at position 8 in the same transaction
        // as the two preceding statements.
        RunStep(newVer, StringTable.hex(-1536211166), new MigrationBase.ActionStep((db) =>
        {
            // BeginTransaction opens the transaction, and the two statements and the
            // InsertFieldRow call all receive it. The inserted field row can therefore never be
            // kept without the two statements that precede it.
            using (var transaction = db.BeginTransaction())
            {
                db.moi(StringTable.hex(-1536214217), transaction);
                db.mok(StringTable.hex(-1536214164), transaction);
                // Position 8 is the slot this field takes in that type's ordered field list. In
                // the seed data that slot already holds another field for this type, so the
                // preceding statements must make room first.
                InsertFieldRow(db, transaction, StringTable.hex(-1536172260), StringTable.hex(-1536172285), 8, StringTable.hex(-1536197940));
                transaction.Commit();
            }
        }), conn, StringTable.hex(-1536211105));
        // Any failure in this step is swallowed, including one from Commit. The upgrade then
        // continues as if the step had succeeded, and the transaction is rolled back on dispose.
        RunStep(newVer, StringTable.hex(-1536211098), new MigrationBase.ActionStep((db) =>
        {
            try
            {
                using (var transaction = db.BeginTransaction())
                {
                    // The first string, -1536226541, is also the table that MigrateColumnStep
                    // works on and a view name in the view step. The fourth string, -1536213824,
                    // is the definition that the view step later pairs with that same view name.
                    db.__n4decb1095fd74df803cada76(StringTable.hex(-1536226541), StringTable.hex(-1536213805), StringTable.hex(-1536213824), StringTable.hex(-1536213773), transaction);
                    transaction.Commit();
                }
            }
            catch
            {
            }
        }), conn, StringTable.hex(-1536206701));
        RunStep(newVer, StringTable.hex(-1536206628), new MigrationBase.ActionStep((db) =>
        {
            db.moh(StringTable.hex(-1536213778));
        }), conn, StringTable.hex(-1536206646));
        RunStep(newVer, StringTable.hex(-1536206824), new MigrationBase.ActionStep(Step49), conn, StringTable.hex(-1536206826));
        // Recreates a fixed set of views. Several view names appear more than once with different
        // definitions, and they run in this order, so a later call on the same view works from
        // what the earlier one left. Each CreateView call commits on its own, so a failure leaves
        // the earlier views done.
        RunStep(newVer, StringTable.hex(-1536206813), new MigrationBase.ActionStep((db) =>
        {
            // Across the twenty calls, view -1536226541 gets two definitions, -1536213673 and then
            // -1536213824, and -1536213322 further down gets three. -1536213673 also serves as the
            // definition for six different views.
            CreateView(db, StringTable.hex(-1536213732), StringTable.hex(-1536213755), false);
            // Definition -1536213709 is used for this view and for the next one. A definition can
            // be shared because CreateView takes the view name separately and places it before the
            // definition in each statement.
            CreateView(db, StringTable.hex(-1536166066), StringTable.hex(-1536213709), false);
            CreateView(db, StringTable.hex(-1536213713), StringTable.hex(-1536213709), false);
            CreateView(db, StringTable.hex(-1536226541), StringTable.hex(-1536213673), false);
            CreateView(db, StringTable.hex(-1536226541), StringTable.hex(-1536213824), false);
            CreateView(db, StringTable.hex(-1536184627), StringTable.hex(-1536213639), false);
            CreateView(db, StringTable.hex(-1536185534), StringTable.hex(-1536213639), false);
            CreateView(db, StringTable.hex(-1536213644), StringTable.hex(-1536213346), false);
            CreateView(db, StringTable.hex(-1536213364), StringTable.hex(-1536213346), false);
            // View -1536213322 is recreated three times in a row, from -1536213639, then
            // -1536213282, then -1536213310. The definition it keeps after this step is therefore
            // the last one, -1536213310.
            CreateView(db, StringTable.hex(-1536213322), StringTable.hex(-1536213639), false);
            CreateView(db, StringTable.hex(-1536213322), StringTable.hex(-1536213282), false);
            CreateView(db, StringTable.hex(-1536213322), StringTable.hex(-1536213310), false);
            // The true flag adds the extra statement that CreateView issues only for
            // SqlServerTarget.
            CreateView(db, StringTable.hex(-1536213263), StringTable.hex(-1536213346), true);
            CreateView(db, StringTable.hex(-1536213487), StringTable.hex(-1536213346), true);
            CreateView(db, StringTable.hex(-1536213441), StringTable.hex(-1536213673), false);
            // This is the third and last call with the true flag. -1536214385 is also the name the
            // six-statement transaction step used earlier in the chain.
            CreateView(db, StringTable.hex(-1536214385), StringTable.hex(-1536213472), true);
            CreateView(db, StringTable.hex(-1536213412), StringTable.hex(-1536213673), false);
            CreateView(db, StringTable.hex(-1536213429), StringTable.hex(-1536213673), false);
            CreateView(db, StringTable.hex(-1536213381), StringTable.hex(-1536213673), false);
            CreateView(db, StringTable.hex(-1536213398), StringTable.hex(-1536213673), false);
        }), conn, StringTable.hex(-1536206768));
        RunStep(newVer, StringTable.hex(-1536206730), new MigrationBase.ActionStep(Step50), conn, StringTable.hex(-1536206748));
        // InsertDefaultValues and the inline step after it follow one pattern: a reused statement
        // with two fixed strings and three key/value rows. They differ only in the statement text,
        // the fixed strings and the keys and values.
        RunStep(newVer, StringTable.hex(-1536206411), new MigrationBase.ActionStep(InsertDefaultValues), conn, StringTable.hex(-1536206429));
        // Inserts three key/value settings rows through one reused statement in one transaction.
        RunStep(newVer, StringTable.hex(-1536206347), new MigrationBase.ActionStep((db) =>
        {
            using (var transaction = db.BeginTransaction())
            {
                using (SqlStatement statement = db.CreateStatement(transaction))
                {
                    statement.__n88d3d9e032d90c384cad8528(StringTable.hex(-1536215624));
                    // Parameters are created in the order key, fixed string, value, fixed string,
                    // the same order InsertDefaultValues uses. mzl binds its value once at
                    // creation, while keyParam and valueParam are kept so they can be reset for
                    // each row.
                    var keyParam = statement.__nef3a3050df745ffbf7bece47();
                    // Sets another string parameter to a fixed value once. It stays the same for
                    // all three rows, while only the key and value change between executions.
                    statement.mzl(0xff, StringTable.hex(-1536215794));
                    var valueParam = statement.__n25a3bb80278f6f86151dfece(0xff);
                    // A second fixed parameter, likewise shared by every row inserted below.
                    statement.mzl(0xff, StringTable.hex(-1536172720));
                    // Each row sets the value, then the key, then runs mze. Three rows give three
                    // executions of the same statement, and all three are committed together or
                    // none are.
                    valueParam.xio(StringTable.hex(-1536215754));
                    keyParam.jch(StringTable.hex(-1536215720));
                    statement.mze();
                    valueParam.xio(StringTable.hex(-1536215534));
                    keyParam.jch(StringTable.hex(-1536215496));
                    statement.mze();
                    valueParam.xio(StringTable.hex(-1536215049));
                    keyParam.jch(StringTable.hex(-1536215278));
                    statement.mze();
                }
                transaction.Commit();
            }
        }), conn, StringTable.hex(-1536206365));
    }
    /// <summary>
    /// StepNN methods each run a single fixed statement through moh. Their names give no meaning
    /// beyond their position in ApplySchema.
    /// </summary>
    private void Step01(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536206538));
    }
    private void Step02(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536206105));
    }
    private void Step03(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536206263));
    }
    /// <summary>
    /// Four statements run one after another without a transaction. If a later one fails, the
    /// earlier ones remain applied.
    /// </summary>
    private void Step04(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536206005));
        db.moh(StringTable.hex(-1536205681));
        db.moh(StringTable.hex(-1536205583));
        db.moh(StringTable.hex(-1536205730));
    }
    private void Step05(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536205527));
    }
    private void Step06(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536207905));
    }
    private void Step07(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536207580));
    }
    private void Step08(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536206962));
    }
    private void Step09(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536207071));
    }
    private void Step10(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536202612));
    }
    private void Step11(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536202040));
    }
    private void Step12(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536201730));
    }
    private void Step13(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536201613));
    }
    private void Step14(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536200719));
    }
    private void Step15(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536204576));
    }
    private void Step16(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536204316));
    }
    private void Step17(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536204432));
    }
    private void Step18(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536204179));
    }
    private void Step19(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536203964));
    }
    private void Step20(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536203596));
    }
    private void Step21(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536203706));
    }
    private void Step22(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536203387));
    }
    private void Step23(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536203110));
    }
    private void Step24(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536203098));
    }
    private void Step25(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536202947));
    }
    private void Step26(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536198638));
    }
    /// <summary>
    /// Inserts one type catalogue row. The name is bound with a length of 50, and typeId is the
    /// numeric id other rows refer to.
    /// </summary>
    private void InsertTypeRow(MigrationContext conn, DbTransaction transaction, string typeName, int typeId)
    {
        // mog creates the statement on the caller's transaction. This method never commits, so the
        // row survives only if the caller's transaction is later committed. SeedTypeDefinitions
        // and AddTypeDefinition both rely on that.
        using (var statement = conn.mog(transaction))
        {
            statement.__n88d3d9e032d90c384cad8528(StringTable.hex(-1536198167));
            // Values are bound in the order name, then id, and the name is sized 50.
            // InsertFieldRow and MigrateColumn bind every string with the same size 50.
            statement.mzl(50, typeName);
            statement.mzh(typeId);
            statement.mze();
        }
    }
    /// <summary>
    /// Inserts one field row for a type. position is the field's zero-based slot within that type,
    /// and the trailing false is a fixed flag. Names and column types are bound with a length of
    /// 50.
    /// </summary>
    private void InsertFieldRow(MigrationContext conn, DbTransaction transaction, string typeName, string columnName, int position, string columnType)
    {
        using (var statement = conn.mog(transaction))
        {
            // The five values follow in the order type name, column name, position, column type,
            // flag. MigrateColumn's own field insert binds the same five in the same order, but
            // under key -1536226291 instead of -1536198359. A change to the field row's shape must
            // therefore be made in both places.
            statement.__n88d3d9e032d90c384cad8528(StringTable.hex(-1536198359));
            statement.mzl(50, typeName);
            statement.mzl(50, columnName);
            statement.mzh(position);
            statement.mzl(50, columnType);
            statement.mzi(false);
            statement.mze();
        }
    }
    /// <summary>
    /// Seeds the type catalogue with ids 0 to 18 and then their fields, all in one transaction.
    /// Either the whole catalogue is present or none of it is.
    /// </summary>
    private void SeedTypeDefinitions(MigrationContext conn)
    {
        // The transaction carries 19 type rows and then 147 field rows, 166 inserts in all. It is
        // committed only after the last field row, so an exception at any insert discards the
        // whole seed.
        using (var transaction = conn.mof())
        {
            // Type ids are consecutive from 0. AddTypeDefinition later derives a further id from a
            // query rather than a constant, so keep these values in step with that query.
            InsertTypeRow(conn, transaction, StringTable.hex(-1536197959), 0);
            InsertTypeRow(conn, transaction, StringTable.hex(-1536174634), 1);
            InsertTypeRow(conn, transaction, StringTable.hex(-1536175446), 2);
            InsertTypeRow(conn, transaction, StringTable.hex(-1536172476), 3);
            InsertTypeRow(conn, transaction, StringTable.hex(-1536174745), 4);
            InsertTypeRow(conn, transaction, StringTable.hex(-1536175859), 5);
            InsertTypeRow(conn, transaction, StringTable.hex(-1536193229), 6);
            InsertTypeRow(conn, transaction, StringTable.hex(-1536172260), 7);
            InsertTypeRow(conn, transaction, StringTable.hex(-1536172071), 8);
            InsertTypeRow(conn, transaction, StringTable.hex(-1536197976), 9);
            InsertTypeRow(conn, transaction, StringTable.hex(-1536197980), 10);
            InsertTypeRow(conn, transaction, StringTable.hex(-1536175747), 11);
            InsertTypeRow(conn, transaction, StringTable.hex(-1536175807), 12);
            InsertTypeRow(conn, transaction, StringTable.hex(-1536172159), 13);
            InsertTypeRow(conn, transaction, StringTable.hex(-1536172458), 14);
            InsertTypeRow(conn, transaction, StringTable.hex(-1536174827), 15);
            InsertTypeRow(conn, transaction, StringTable.hex(-1536197936), 16);
            InsertTypeRow(conn, transaction, StringTable.hex(-1536172720), 17);
            // Id 18, the last type, gets no field rows below. Each of the other eighteen types
            // receives between four and fourteen.
            InsertTypeRow(conn, transaction, StringTable.hex(-1536172504), 18);
            // Field positions for each type start at 0 with no gaps, for example 0 to 10 for the
            // first type. A new field takes the next free number unless existing positions are
            // shifted as in MigrateColumn.
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197959), StringTable.hex(-1536172098), 0, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197959), StringTable.hex(-1536172240), 1, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197959), StringTable.hex(-1536172243), 2, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197959), StringTable.hex(-1536172193), 3, StringTable.hex(-1536197895));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197959), StringTable.hex(-1536172437), 4, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197959), StringTable.hex(-1536172417), 5, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197959), StringTable.hex(-1536172163), 6, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197959), StringTable.hex(-1536172169), 7, StringTable.hex(-1536197940));
            // Columns -1536197900 and -1536198125, both with column type -1536197916, appear in
            // every seeded type that has fields. For this first type they sit at positions 8 and 9
            // with one more field after them. Every other type ends with them.
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197959), StringTable.hex(-1536197900), 8, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197959), StringTable.hex(-1536198125), 9, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197959), StringTable.hex(-1536198139), 10, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536174634), StringTable.hex(-1536172098), 0, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536174634), StringTable.hex(-1536174641), 1, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536174634), StringTable.hex(-1536174607), 2, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536174634), StringTable.hex(-1536198096), 3, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536174634), StringTable.hex(-1536174620), 4, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536174634), StringTable.hex(-1536197900), 5, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536174634), StringTable.hex(-1536198125), 6, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536175446), StringTable.hex(-1536172437), 0, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536175446), StringTable.hex(-1536172417), 1, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536175446), StringTable.hex(-1536178098), 2, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536175446), StringTable.hex(-1536198096), 3, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536175446), StringTable.hex(-1536197900), 4, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536175446), StringTable.hex(-1536198125), 5, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172476), StringTable.hex(-1536172437), 0, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172476), StringTable.hex(-1536172417), 1, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172476), StringTable.hex(-1536178098), 2, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172476), StringTable.hex(-1536198096), 3, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172476), StringTable.hex(-1536197900), 4, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172476), StringTable.hex(-1536198125), 5, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536174745), StringTable.hex(-1536172098), 0, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536174745), StringTable.hex(-1536172437), 1, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536174745), StringTable.hex(-1536174441), 2, StringTable.hex(-1536198099));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536174745), StringTable.hex(-1536174457), 3, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536174745), StringTable.hex(-1536174412), 4, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536174745), StringTable.hex(-1536197900), 5, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536174745), StringTable.hex(-1536198125), 6, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536175859), StringTable.hex(-1536198105), 0, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536175859), StringTable.hex(-1536172437), 1, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536175859), StringTable.hex(-1536172417), 2, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536175859), StringTable.hex(-1536172047), 3, StringTable.hex(-1536197895));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536175859), StringTable.hex(-1536174441), 4, StringTable.hex(-1536198099));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536175859), StringTable.hex(-1536175819), 5, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536175859), StringTable.hex(-1536198096), 6, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536175859), StringTable.hex(-1536175834), 7, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536175859), StringTable.hex(-1536197900), 8, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536175859), StringTable.hex(-1536198125), 9, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536193229), StringTable.hex(-1536172098), 0, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536193229), StringTable.hex(-1536172437), 1, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536193229), StringTable.hex(-1536172280), 2, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536193229), StringTable.hex(-1536175787), 3, StringTable.hex(-1536197895));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536193229), StringTable.hex(-1536175423), 4, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536193229), StringTable.hex(-1536175594), 5, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536193229), StringTable.hex(-1536175601), 6, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536193229), StringTable.hex(-1536175379), 7, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536193229), StringTable.hex(-1536175589), 8, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536193229), StringTable.hex(-1536191953), 9, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536193229), StringTable.hex(-1536198072), 10, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536193229), StringTable.hex(-1536198074), 11, StringTable.hex(-1536198099));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536193229), StringTable.hex(-1536197900), 12, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536193229), StringTable.hex(-1536198125), 13, StringTable.hex(-1536197916));
            // Type -1536172260 gets ten fields, positions 0 to 9, with -1536197900 at 8. A later
            // transactional step inserts -1536172285 for this type at that same position 8.
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172260), StringTable.hex(-1536172098), 0, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172260), StringTable.hex(-1536172280), 1, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172260), StringTable.hex(-1536172417), 2, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172260), StringTable.hex(-1536172047), 3, StringTable.hex(-1536197895));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172260), StringTable.hex(-1536172052), 4, StringTable.hex(-1536197895));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172260), StringTable.hex(-1536198096), 5, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172260), StringTable.hex(-1536172410), 6, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172260), StringTable.hex(-1536198074), 7, StringTable.hex(-1536198099));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172260), StringTable.hex(-1536197900), 8, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172260), StringTable.hex(-1536198125), 9, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172071), StringTable.hex(-1536172098), 0, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172071), StringTable.hex(-1536172076), 1, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172071), StringTable.hex(-1536172096), 2, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172071), StringTable.hex(-1536172047), 3, StringTable.hex(-1536197895));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172071), StringTable.hex(-1536172052), 4, StringTable.hex(-1536197895));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172071), StringTable.hex(-1536198074), 5, StringTable.hex(-1536198099));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172071), StringTable.hex(-1536197900), 6, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172071), StringTable.hex(-1536198125), 7, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197976), StringTable.hex(-1536172098), 0, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197976), StringTable.hex(-1536198074), 1, StringTable.hex(-1536198099));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197976), StringTable.hex(-1536197900), 2, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197976), StringTable.hex(-1536198125), 3, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197980), StringTable.hex(-1536172098), 0, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197980), StringTable.hex(-1536174745), 1, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197980), StringTable.hex(-1536172193), 2, StringTable.hex(-1536197895));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197980), StringTable.hex(-1536167719), 3, StringTable.hex(-1536198099));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197980), StringTable.hex(-1536167724), 4, StringTable.hex(-1536198099));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197980), StringTable.hex(-1536167729), 5, StringTable.hex(-1536198099));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197980), StringTable.hex(-1536167687), 6, StringTable.hex(-1536198099));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197980), StringTable.hex(-1536198030), 7, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197980), StringTable.hex(-1536165554), 8, StringTable.hex(-1536198099));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197980), StringTable.hex(-1536165532), 9, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197980), StringTable.hex(-1536165517), 10, StringTable.hex(-1536198045));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197980), StringTable.hex(-1536198074), 11, StringTable.hex(-1536198099));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197980), StringTable.hex(-1536197900), 12, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197980), StringTable.hex(-1536198125), 13, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536175747), StringTable.hex(-1536172098), 0, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536175747), StringTable.hex(-1536172437), 1, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536175747), StringTable.hex(-1536172417), 2, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536175747), StringTable.hex(-1536175460), 3, StringTable.hex(-1536198045));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536175747), StringTable.hex(-1536197730), 4, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536175747), StringTable.hex(-1536198096), 5, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536175747), StringTable.hex(-1536175486), 6, StringTable.hex(-1536198099));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536175747), StringTable.hex(-1536175426), 7, StringTable.hex(-1536198099));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536175747), StringTable.hex(-1536172047), 8, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536175747), StringTable.hex(-1536198074), 9, StringTable.hex(-1536198099));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536175747), StringTable.hex(-1536197900), 10, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536175747), StringTable.hex(-1536198125), 11, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536175807), StringTable.hex(-1536172098), 0, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536175807), StringTable.hex(-1536198074), 1, StringTable.hex(-1536198099));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536175807), StringTable.hex(-1536197900), 2, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536175807), StringTable.hex(-1536198125), 3, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172159), StringTable.hex(-1536172098), 0, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172159), StringTable.hex(-1536198074), 1, StringTable.hex(-1536198099));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172159), StringTable.hex(-1536197900), 2, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172159), StringTable.hex(-1536198125), 3, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172458), StringTable.hex(-1536172098), 0, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172458), StringTable.hex(-1536198074), 1, StringTable.hex(-1536198099));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172458), StringTable.hex(-1536197900), 2, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172458), StringTable.hex(-1536198125), 3, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536174827), StringTable.hex(-1536172098), 0, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536174827), StringTable.hex(-1536174845), 1, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536174827), StringTable.hex(-1536174728), 2, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536174827), StringTable.hex(-1536167719), 3, StringTable.hex(-1536198099));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536174827), StringTable.hex(-1536167724), 4, StringTable.hex(-1536198099));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536174827), StringTable.hex(-1536197745), 5, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536174827), StringTable.hex(-1536174729), 6, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536174827), StringTable.hex(-1536198074), 7, StringTable.hex(-1536198099));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536174827), StringTable.hex(-1536197900), 8, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536174827), StringTable.hex(-1536198125), 9, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197936), StringTable.hex(-1536172098), 0, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197936), StringTable.hex(-1536172280), 1, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197936), StringTable.hex(-1536172437), 2, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197936), StringTable.hex(-1536172169), 3, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197936), StringTable.hex(-1536197703), 4, StringTable.hex(-1536198099));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197936), StringTable.hex(-1536198074), 5, StringTable.hex(-1536198099));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197936), StringTable.hex(-1536197900), 6, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536197936), StringTable.hex(-1536198125), 7, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172720), StringTable.hex(-1536172098), 0, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172720), StringTable.hex(-1536178098), 1, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172720), StringTable.hex(-1536172224), 2, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172720), StringTable.hex(-1536174370), 3, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172720), StringTable.hex(-1536174392), 4, StringTable.hex(-1536198045));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172720), StringTable.hex(-1536174342), 5, StringTable.hex(-1536197940));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172720), StringTable.hex(-1536197900), 6, StringTable.hex(-1536197916));
            InsertFieldRow(conn, transaction, StringTable.hex(-1536172720), StringTable.hex(-1536198125), 7, StringTable.hex(-1536197916));
            transaction.Commit();
        }
    }
    /// <summary>
    /// Runs every statement in the list on one reused command inside one transaction. The first
    /// failure stops the loop, and the transaction is then disposed uncommitted, so nothing in the
    /// list is applied. An empty list only commits an empty transaction.
    /// </summary>
    private void ExecuteStatements(MigrationContext conn, List<string> statements)
    {
        using (var transaction = conn.mof())
        {
            // The command is created without a transaction and attached to one afterwards through
            // mzb. The other helpers instead pass the transaction to mog or CreateStatement when
            // the statement is created.
            using (var statement = conn.__nf7c36b61b6d95b6230b35132())
            {
                // Binds the reused command to the transaction once, before the loop. Each text is
                // swapped into the same command and executed.
                statement.mzb(transaction);
                // Consider a list of three in which the second text throws. The first text has
                // already run, the third never runs, and disposing the uncommitted transaction
                // discards the first as well.
                foreach (var text in statements)
                {
                    statement.__n88d3d9e032d90c384cad8528(text);
                    statement.mze();
                }
            }
            transaction.Commit();
        }
    }
    /// <summary>
    /// A fixed, ordered list of table names, produced lazily afresh on every enumeration. Several
    /// steps loop over it and expect the same order each time.
    /// </summary>
    private IEnumerable<string> TableNames()
    {
        // TableNames yields sixteen names. Four are also used directly elsewhere: this first one
        // by Step30, the second by a later mol step, the fourth by the two-call step, and
        // -1536181769 as the table of the inline MigrateColumn call.
        yield return StringTable.hex(-1536182266);
        yield return StringTable.hex(-1536182227);
        yield return StringTable.hex(-1536182195);
        yield return StringTable.hex(-1536182166);
        yield return StringTable.hex(-1536181874);
        yield return StringTable.hex(-1536181844);
        yield return StringTable.hex(-1536181811);
        yield return StringTable.hex(-1536181769);
        yield return StringTable.hex(-1536182000);
        yield return StringTable.hex(-1536181956);
        yield return StringTable.hex(-1536181977);
        yield return StringTable.hex(-1536181946);
        yield return StringTable.hex(-1536181918);
        yield return StringTable.hex(-1536181631);
        yield return StringTable.hex(-1536181588);
        yield return StringTable.hex(-1536181546);
    }
    /// <summary>
    /// Two fixed statements and then two per table, all in one transaction. Any failure rolls back
    /// every change in this step.
    /// </summary>
    private void AlterTables(MigrationContext conn)
    {
        // The transaction comes from mof, as in SeedTypeDefinitions and ExecuteStatements. The
        // inline steps and AddTypeDefinition use BeginTransaction instead. InsertTypeRow accepts
        // the result of either as a DbTransaction.
        using (var transaction = conn.mof())
        {
            // The two fixed statements run before the per-table pairs. With sixteen names this
            // method issues 34 statements in the one transaction, and all of them are committed
            // together.
            conn.moi(StringTable.hex(-1536197719), transaction);
            conn.moi(StringTable.hex(-1536197656), transaction);
            foreach (var name in this.TableNames())
            {
                // Both per-table texts start with fragment -1536197846. UpdateEachTable, the
                // inline per-table loop, MigrateColumn's copy and all of CreateView's statements
                // except its second share that same leading fragment.
                conn.moi(StringTable.hex(-1536197846) + name + StringTable.hex(-1536197795), transaction);
                conn.moi(StringTable.hex(-1536197846) + name + StringTable.hex(-1536197773), transaction);
            }
            transaction.Commit();
        }
    }
    private void Step27(MigrationContext db)
    {
        // Step27 and Step35 are the only StepNN methods that call moj rather than moh.
        db.moj(StringTable.hex(-1536196894));
    }
    private void Step28(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536196672));
    }
    private void Step29(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536200194));
    }
    /// <summary>
    /// One statement per table, each committed on its own. A failure partway leaves the earlier
    /// tables updated.
    /// </summary>
    private void UpdateEachTable(MigrationContext db)
    {
        foreach (var name in this.TableNames())
        {
            // The tail -1536199958 is what sets this step apart from the inline per-table loop
            // just before it. That loop uses the same leading fragment with the tail -1536200026.
            db.moh(StringTable.hex(-1536197846) + name + StringTable.hex(-1536199958));
        }
    }
    private void Step30(MigrationContext db)
    {
        // The second string here, -1536182266, is the first name that TableNames yields.
        db.mol(StringTable.hex(-1536199593), StringTable.hex(-1536182266));
    }
    private void Step31(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536199566));
    }
    private void Step32(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536199251));
    }
    private void Step33(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536198851));
    }
    private void Step34(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536227174));
    }
    private void Step35(MigrationContext db)
    {
        db.moj(StringTable.hex(-1536227109));
    }
    private void Step36(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536226883));
    }
    /// <summary>
    /// Allocates a type id from the database, moves existing data out of its way, and registers a
    /// new type with fields 0 to 14, all in one transaction.
    /// </summary>
    private void AddTypeDefinition(MigrationContext db)
    {
        using (var transaction = db.BeginTransaction())
        {
            int value;
            using (var statement = db.CreateStatement(transaction))
            {
                statement.__n88d3d9e032d90c384cad8528(StringTable.hex(-1536226692));
                // Convert.ToInt32 throws on DBNull, so the query must return a row. A null result
                // (no row) gives 0.
                value = Convert.ToInt32(statement.mzg());
            }
            // Runs with the new id before the type row that uses it is inserted. The order inside
            // the transaction must stay this way.
            using (var statement = db.CreateStatement(transaction))
            {
                // The allocated id is bound as this statement's only value, through mzh, the same
                // setter InsertTypeRow uses for typeId.
                statement.__n88d3d9e032d90c384cad8528(StringTable.hex(-1536226373));
                statement.mzh(value);
                statement.mze();
            }
            // The new type's row uses the allocated id. Its fifteen fields, positions 0 to 14, end
            // with -1536163866, -1536197900 and -1536198125, all with column type -1536197916. The
            // last two are the pair that every seeded type with fields also has.
            this.InsertTypeRow(db, transaction, StringTable.hex(-1536167787), value);
            this.InsertFieldRow(db, transaction, StringTable.hex(-1536167787), StringTable.hex(-1536172098), 0, StringTable.hex(-1536197940));
            this.InsertFieldRow(db, transaction, StringTable.hex(-1536167787), StringTable.hex(-1536164503), 1, StringTable.hex(-1536197940));
            this.InsertFieldRow(db, transaction, StringTable.hex(-1536167787), StringTable.hex(-1536172169), 2, StringTable.hex(-1536197940));
            // Column type -1536226311 appears only in this method, at positions 3 and 7 to 11.
            this.InsertFieldRow(db, transaction, StringTable.hex(-1536167787), StringTable.hex(-1536167808), 3, StringTable.hex(-1536226311));
            this.InsertFieldRow(db, transaction, StringTable.hex(-1536167787), StringTable.hex(-1536172240), 4, StringTable.hex(-1536197940));
            this.InsertFieldRow(db, transaction, StringTable.hex(-1536167787), StringTable.hex(-1536172163), 5, StringTable.hex(-1536197940));
            this.InsertFieldRow(db, transaction, StringTable.hex(-1536167787), StringTable.hex(-1536167748), 6, StringTable.hex(-1536197940));
            this.InsertFieldRow(db, transaction, StringTable.hex(-1536167787), StringTable.hex(-1536164200), 7, StringTable.hex(-1536226311));
            this.InsertFieldRow(db, transaction, StringTable.hex(-1536167787), StringTable.hex(-1536164209), 8, StringTable.hex(-1536226311));
            this.InsertFieldRow(db, transaction, StringTable.hex(-1536167787), StringTable.hex(-1536164184), 9, StringTable.hex(-1536226311));
            this.InsertFieldRow(db, transaction, StringTable.hex(-1536167787), StringTable.hex(-1536164130), 10, StringTable.hex(-1536226311));
            this.InsertFieldRow(db, transaction, StringTable.hex(-1536167787), StringTable.hex(-1536164147), 11, StringTable.hex(-1536226311));
            this.InsertFieldRow(db, transaction, StringTable.hex(-1536167787), StringTable.hex(-1536163866), 12, StringTable.hex(-1536197916));
            this.InsertFieldRow(db, transaction, StringTable.hex(-1536167787), StringTable.hex(-1536197900), 13, StringTable.hex(-1536197916));
            this.InsertFieldRow(db, transaction, StringTable.hex(-1536167787), StringTable.hex(-1536198125), 14, StringTable.hex(-1536197916));
            transaction.Commit();
        }
    }
    /// <summary>
    /// Moves a renamed column of one table and registers it as field 12 of type -1536167787.
    /// AddTypeDefinition already created that type with a field at position 12, so the count check
    /// in MigrateColumn normally ends this early.
    /// </summary>
    private void MigrateColumnStep(MigrationContext db)
    {
        // The table is -1536226541, with new column -1536226500 and old column -1536226528.
        // Position 12 matches the slot where AddTypeDefinition placed column -1536163866 for type
        // -1536167787.
        this.MigrateColumn(db, StringTable.hex(-1536226541), StringTable.hex(-1536226500), StringTable.hex(-1536226528), StringTable.hex(-1536167787), StringTable.hex(-1536163866), StringTable.hex(-1536197916), 12);
    }
    /// <summary>
    /// Copies oldColumn into newColumn for tableName and makes sure the field catalogue lists
    /// columnName at position for typeName.
    /// </summary>
    private void MigrateColumn(MigrationContext conn, string tableName, string newColumn, string oldColumn, string typeName, string columnName, string columnType, int position)
    {
        // The probe query succeeds only when newColumn already exists. In that case the step is
        // treated as already done, and any other failure of the probe is treated as "not yet
        // done".
        try
        {
            // The probe text is fragment -1536226465, then newColumn, then fragment -1536226483,
            // then tableName. Only an exception from moj lets execution reach the transaction
            // below.
            conn.moj(StringTable.hex(-1536226465) + newColumn + StringTable.hex(-1536226483) + tableName);
            return;
        }
        catch
        {
        }
        // From here on, every statement shares one transaction from mof. Both return paths below
        // commit it, and an exception at any statement leaves it uncommitted.
        using (var transaction = conn.mof())
        {
            // Fills the new column from the old one before the catalogue is touched, in the same
            // transaction.
            conn.moi(StringTable.hex(-1536197846) + tableName + StringTable.hex(-1536226438) + newColumn + StringTable.hex(-1536178000) + oldColumn, transaction);
            using (SqlStatement statement = conn.mog(transaction))
            {
                // The count query binds only typeName and columnName. The position passed in plays
                // no part in deciding whether the field is already there.
                statement.__n88d3d9e032d90c384cad8528(StringTable.hex(-1536226451));
                statement.mzl(50, typeName);
                statement.mzl(50, columnName);
                // If the catalogue already has this field, the column copy is still committed but
                // the position shift and the insert are skipped, so no duplicate field row is
                // written.
                if (Convert.ToInt32(statement.mzg()) > 0)
                {
                    transaction.Commit();
                    return;
                }
            }
            // Runs with position and typeName before the new field row is inserted at that
            // position. It must stay ahead of the insert below.
            using (SqlStatement statement = conn.mog(transaction))
            {
                // position is bound before typeName. The insert that follows binds both values
                // again, together with columnName and columnType.
                statement.__n88d3d9e032d90c384cad8528(StringTable.hex(-1536226084));
                statement.mzh(position);
                statement.mzl(50, typeName);
                statement.mze();
            }
            using (SqlStatement statement = conn.mog(transaction))
            {
                statement.__n88d3d9e032d90c384cad8528(StringTable.hex(-1536226291));
                statement.mzl(50, typeName);
                statement.mzl(50, columnName);
                statement.mzh(position);
                statement.mzl(50, columnType);
                statement.mzi(false);
                statement.mze();
            }
            transaction.Commit();
        }
    }
    private void Step37(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536225375));
    }
    private void Step38(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536228720));
    }
    /// <summary>
    /// Collects a fixed batch of statements, run in listed order as one all-or-nothing transaction
    /// by ExecuteStatements.
    /// </summary>
    private void RunStatementBatch(MigrationContext db)
    {
        // Fifty-eight texts are added, and ExecuteStatements runs them in the order they were
        // added. An exception at any one of them discards all fifty-eight.
        var list = new List<string>();
        list.Add(StringTable.hex(-1536228511));
        list.Add(StringTable.hex(-1536228273));
        list.Add(StringTable.hex(-1536227925));
        list.Add(StringTable.hex(-1536228079));
        list.Add(StringTable.hex(-1536228017));
        list.Add(StringTable.hex(-1536227657));
        list.Add(StringTable.hex(-1536227609));
        list.Add(StringTable.hex(-1536227773));
        list.Add(StringTable.hex(-1536227397));
        list.Add(StringTable.hex(-1536227357));
        list.Add(StringTable.hex(-1536227513));
        list.Add(StringTable.hex(-1536223051));
        list.Add(StringTable.hex(-1536223203));
        list.Add(StringTable.hex(-1536223105));
        list.Add(StringTable.hex(-1536222946));
        list.Add(StringTable.hex(-1536222936));
        list.Add(StringTable.hex(-1536222570));
        list.Add(StringTable.hex(-1536222479));
        list.Add(StringTable.hex(-1536222628));
        list.Add(StringTable.hex(-1536222294));
        list.Add(StringTable.hex(-1536222424));
        list.Add(StringTable.hex(-1536222021));
        list.Add(StringTable.hex(-1536221978));
        list.Add(StringTable.hex(-1536222143));
        list.Add(StringTable.hex(-1536221777));
        list.Add(StringTable.hex(-1536221942));
        list.Add(StringTable.hex(-1536221855));
        list.Add(StringTable.hex(-1536221674));
        list.Add(StringTable.hex(-1536221630));
        list.Add(StringTable.hex(-1536221262));
        list.Add(StringTable.hex(-1536221215));
        list.Add(StringTable.hex(-1536221346));
        list.Add(StringTable.hex(-1536225150));
        list.Add(StringTable.hex(-1536225040));
        list.Add(StringTable.hex(-1536225244));
        list.Add(StringTable.hex(-1536224888));
        list.Add(StringTable.hex(-1536224782));
        list.Add(StringTable.hex(-1536224989));
        list.Add(StringTable.hex(-1536224629));
        list.Add(StringTable.hex(-1536224514));
        list.Add(StringTable.hex(-1536224736));
        list.Add(StringTable.hex(-1536224366));
        list.Add(StringTable.hex(-1536224314));
        list.Add(StringTable.hex(-1536224479));
        list.Add(StringTable.hex(-1536224036));
        list.Add(StringTable.hex(-1536224182));
        list.Add(StringTable.hex(-1536223752));
        list.Add(StringTable.hex(-1536223896));
        list.Add(StringTable.hex(-1536223714));
        list.Add(StringTable.hex(-1536223357));
        list.Add(StringTable.hex(-1536223433));
        list.Add(StringTable.hex(-1536218928));
        list.Add(StringTable.hex(-1536219129));
        list.Add(StringTable.hex(-1536219036));
        list.Add(StringTable.hex(-1536218674));
        list.Add(StringTable.hex(-1536218827));
        list.Add(StringTable.hex(-1536218778));
        list.Add(StringTable.hex(-1536218423));
        this.ExecuteStatements(db, list);
    }
    private void Step39(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536218284));
    }
    private void Step40(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536217696));
    }
    private void Step41(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536217503));
    }
    private void Step42(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536217141));
    }
    private void Step43(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536221143));
    }
    private void Step44(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536220692));
    }
    private void Step45(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536220875));
    }
    private void Step46(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536219593));
    }
    private void Step47(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536219199));
    }
    private void Step48(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536214535));
    }
    private void Step49(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536213573));
    }
    /// <summary>
    /// Creates or replaces a view in an engine-specific way. For MessageSink, one formatted
    /// statement is run through moh. For SqlServerTarget, a sequence of statements runs in one
    /// transaction. For any other context type nothing happens.
    /// </summary>
    private void CreateView(MigrationContext conn, string view, string vsql, bool reserv)
    {
        // The MessageSink branch returns on success. It wraps any failure in an
        // ApplicationException whose message carries the view name and definition, with the
        // original as inner exception.
        if (conn is MessageSink)
        {
            try
            {
                // view is format argument 0 and vsql is argument 1. The reserv flag is never read
                // on this path.
                var text = string.Format(StringTable.hex(-1536213095), view, vsql);
                conn.moh(text);
                return;
            }
            catch (Exception ex)
            {
                // The two arguments are the same as for the statement above, but with another
                // template, so the message names the view whose statement failed. RunStep receives
                // an ApplicationException, not the provider's exception.
                throw new ApplicationException(string.Format(StringTable.hex(-1536213075), view, vsql), ex);
            }
        }
        // This check runs only after the MessageSink branch, which always either returns or
        // throws. A context that matches both types therefore takes the MessageSink path.
        if (conn is SqlServerTarget)
        {
            // Each call gets its own transaction from mof. Each view is therefore committed
            // separately from the other CreateView calls in the same step.
            using (var transaction = conn.mof())
            {
                // The first statement is built from the view name alone and must run before the
                // view is recreated from vsql on the next line.
                conn.moi(StringTable.hex(-1536197846) + view + StringTable.hex(-1536213016), transaction);
                // The text is fragment -1536197422, then view, then fragment -1536213229, then
                // vsql. With reserv false this branch issues four statements, and with reserv true
                // it issues five.
                conn.moi(StringTable.hex(-1536197422) + view + StringTable.hex(-1536213229) + vsql, transaction);
                // reserv adds one more statement for this view between creation and the two final
                // statements that use vsql.
                if (reserv)
                {
                    conn.moi(StringTable.hex(-1536197846) + view + StringTable.hex(-1536213192), transaction);
                }
                // The two closing statements differ only in their middle fragment, -1536213158 and
                // -1536213170. Both append vsql after that fragment.
                conn.moi(StringTable.hex(-1536197846) + view + StringTable.hex(-1536213158) + vsql, transaction);
                conn.moi(StringTable.hex(-1536197846) + view + StringTable.hex(-1536213170) + vsql, transaction);
                transaction.Commit();
            }
        }
    }
    private void Step50(MigrationContext db)
    {
        db.moh(StringTable.hex(-1536213152));
    }
    /// <summary>
    /// Inserts three default settings through one reused statement in one transaction. Two
    /// parameters are fixed once, and only the key and value change per row.
    /// </summary>
    private void InsertDefaultValues(MigrationContext db)
    {
        using (var transaction = db.BeginTransaction())
        {
            using (var statement = db.CreateStatement(transaction))
            {
                // The text key, -1536216917, differs from the settings step at the end of
                // ApplySchema, which uses -1536215624. Both steps create their four parameters in
                // the same order.
                statement.__n88d3d9e032d90c384cad8528(StringTable.hex(-1536216917));
                var keyParam = statement.__nef3a3050df745ffbf7bece47();
                statement.mzl(0xff, StringTable.hex(-1536217075));
                var valueParam = statement.__n25a3bb80278f6f86151dfece(0xff);
                // The second fixed string, -1536196132, stays bound for all three executions
                // below.
                statement.mzl(0xff, StringTable.hex(-1536196132));
                // Rows are set value first, then key, and each is followed by one mze. The three
                // executions are committed together at the end.
                valueParam.xio(StringTable.hex(-1536217036));
                keyParam.jch(StringTable.hex(-1536217053));
                statement.mze();
                valueParam.xio(StringTable.hex(-1536216555));
                keyParam.jch(StringTable.hex(-1536216569));
                statement.mze();
                valueParam.xio(StringTable.hex(-1536216226));
                keyParam.jch(StringTable.hex(-1536216256));
                statement.mze();
            }
            transaction.Commit();
        }
    }
}
