/*
 * Lazily yields labelled detail rows for one node, taken from the Dataset that ctc returns. Each
 * row is gated by jkz on a key string. Rows are grouped by id and name: group 0 holds the basic
 * fields, and later groups come from the measurement's entries, from related measurements, from
 * relations and from vendor parameters. The list of related measurements is computed once and then
 * reused by three sections.
 */
using System.Collections.Generic;

using MeasurementUnit = Sysavik.NetViewer.Plugins.API.MeasurementUnit;

/// <summary>
/// Формирует строки сведений об узле
/// </summary>
internal sealed class ResultSequence : ResultSourceBase {
    public override IEnumerable<ResultRow> GetResults() {

        // Because this is an iterator, none of this runs until the caller enumerates it, and each
        // new enumeration calls ctc again.
        Dataset agent = ctc();
        ReportContext byIp = agent.rsh;
        Measurement byMac = agent.rxv;
        DisplayMode routerType = pgv.zon;
        // Every row carries the current id and name. Each later block updates both before it
        // yields, so rows that share an id also share a group name.
        int id = 0;
        string name = (string)bez.uei;

        if (jkz(StringTable.hex(-1536250279))) {
            yield return new ResultRow(id, name, (string)bez.uee, agent.rxv.aaqw());
        }

        if (jkz(StringTable.hex(-1536250290))) {
            yield return new ResultRow(id, name, (string)bez.uef, agent.rxv.aaqv());
        }

        if (jkz(StringTable.hex(-1536250241))) {
            yield return new ResultRow(id, name, (string)bez.txy, byMac.aaqz());
        }

        if (jkz(StringTable.hex(-1536251995))) {
            yield return new ResultRow(id, name, (string)bez.uiu, agent.rxx());
        }

        if (jkz(StringTable.hex(-1536251969))) {
            yield return new ResultRow(id, name, (string)bez.txz, agent.rxw());
        }

        // This row has no jkz key. It appears only when aarq is positive, and its value is
        // formatted by oq.ghc with MeasurementUnit 10.
        if (byMac.aarq() > 0L) {
            string value = oq.ghc(byMac.aarq(), (MeasurementUnit)10);
            yield return new ResultRow(id, name, (string)bez.upf, value);
        }

        if (jkz(StringTable.hex(-1536252112))) {
            bzp icmp = axg.rff(byMac.esf(), byIp, byMac);
            yield return new ResultRow(id, name, (string)bez.ueh, icmp.acqe(), icmp.acqd());
        }

        // Each entry increments id even if none of its four keys is enabled, so ids can skip
        // numbers. For example, with two entries and the related-names section enabled, the
        // entries take ids 1 and 2 and related names take 3.
        EntryModel[] entries = byMac.aasg().kyi();

        for (int i = 0; i < entries.Length; i++) {
            EntryModel entry = entries[i];
            EntryView view = new EntryView(pgr.sgi, byIp, byMac, entry, pgr.sgj);
            id += 1;
            // The group name joins bez.urk, akg.nid(), a StringTable separator and the view's jso
            // text.
            name = string.Concat((string)bez.urk, akg.nid(), StringTable.hex(-1536178000), view.jso());

            if (jkz(StringTable.hex(-1536198074))) {
                yield return new ResultRow(id, name, (string)bez.tyb, view.jsk(), view.__n3f16beff5241441403faa5b8());
            }

            if (jkz(StringTable.hex(-1536259648))) {
                yield return new ResultRow(id, name, (string)bnv.xxj, view.jsl(), view.__n3f16beff5241441403faa5b8());
            }

            if (jkz(StringTable.hex(-1536255951))) {
                yield return new ResultRow(id, name, (string)bez.uur, view.jsq(), view.jsi);
            }

            if (jkz(StringTable.hex(-1536252805))) {
                yield return new ResultRow(id, name, (string)bez.txu, view.jsm());
            }
        }

        List<Measurement> related = bdj.tjm(byIp, byMac);

        // Here id is incremented only inside the enabled branch, so a disabled section uses up no
        // id.
        if (jkz(StringTable.hex(-1536252823))) {
            id += 1;
            name = (string)bez.uji;

            foreach (Measurement item in related) {
                string value = item.aaqz();

                // A named item gets its description from bbb.sla and its kind from aart. An
                // unnamed item gets the placeholder string as its value, a description from
                // boi.yep and no kind.
                if (!string.IsNullOrEmpty(value)) {
                    string description = bbb.sla(value);
                    // Only for display modes app and apq is the boi.yep text appended between two
                    // StringTable strings.
                    if (routerType == DisplayMode.app || routerType == DisplayMode.apq) {
                        description = string.Concat(description, StringTable.hex(-1536179979), boi.yep(byIp, item, bez.uqz.xye()), StringTable.hex(-1536179986));
                    }
                    ItemKind kind = ItemKind.kao(item.aart());
                    yield return new ResultRow(id, name, item.aaqr(), value, description, kind);
                }
                else {
                    string description = boi.yep(byIp, item, (string)bez.uqz);
                    yield return new ResultRow(id, name, item.aaqr(), StringTable.hex(-1536178000), description);
                }
            }
        }

        if (jkz(StringTable.hex(-1536252517))) {
            id += 1;
            name = (string)bez.ujj;

            foreach (Measurement item in related) {
                string itemName = item.aaqz();
                // Items without a name are skipped entirely, including the extra row further down.
                if (string.IsNullOrEmpty(itemName)) {
                    continue;
                }

                EntryModel[] itemEntries = item.aasg().kyi();

                for (int i = 0; i < itemEntries.Length; i++) {
                    EntryModel entry = itemEntries[i];
                    EntryView view = new EntryView(pgr.sgi, byIp, item, entry, pgr.sgj);
                    string value = view.jsl();
                    string description = bbb.sla(value);
                    if (routerType == DisplayMode.app || routerType == DisplayMode.apq) {
                        description = string.Concat(description, StringTable.hex(-1536179979), boi.yep(byIp, item, bez.uqz.xye()), StringTable.hex(-1536179986));
                    }
                    // The placeholder replaces the value only after bbb.sla has already run, so
                    // the description comes from the original empty value.
                    if (string.IsNullOrEmpty(value)) {
                        value = StringTable.hex(-1536178000);
                    }
                    ItemKind kind = ItemKind.kao(view.jsh.State);
                    yield return new ResultRow(id, name, itemName, value, description, kind);
                }

                // ReferenceEquals tests object identity, so this row appears only when aarc
                // returns the very object uc.hxs and the mode is app or apq.
                if (ReferenceEquals(item.aarc(), uc.hxs) && (routerType == DisplayMode.app || routerType == DisplayMode.apq)) {
                    string description = boi.yep(byIp, item, (string)bez.uqz);
                    yield return new ResultRow(id, name, item.aaqz(), StringTable.hex(-1536178000), description);
                }
            }
        }

        if (jkz(StringTable.hex(-1536252542))) {
            id += 1;
            name = (string)bez.uxc;

            foreach (Measurement item in related) {
                RelationBuilder builder = new RelationBuilder();

                // Only relations whose abgy and abhc are both zero count. The two end checks are
                // independent, so a relation whose two ends both match the item is added twice.
                foreach (RelationItem relation in byIp.acxr()) {
                    if (relation.abgy() == 0 && relation.abhc() == 0) {
                        if (relation.abha() == item.__ncc0f284b8ba3a2d24757c4e2()) {
                            builder.jti(byIp, relation, relation.abhe(), routerType);
                        }
                        if (relation.abhe() == item.__ncc0f284b8ba3a2d24757c4e2()) {
                            builder.jti(byIp, relation, relation.abha(), routerType);
                        }
                    }
                }

                // A row is produced only when the builder reports a positive count from jth, and
                // jtj is called before its texts are read.
                if (builder.jth() > 0) {
                    builder.jtj();
                    yield return new ResultRow(id, name, item.aaqr(), builder.jtf(), builder.jtg());
                }
            }

            // The same relation scan runs for byMac itself, and its row is labelled with
            // byMac.aaqu().
            RelationBuilder ownBuilder = new RelationBuilder();

            foreach (RelationItem relation in byIp.acxr()) {
                if (relation.abgy() == 0 && relation.abhc() == 0) {
                    if (relation.abha() == byMac.__ncc0f284b8ba3a2d24757c4e2()) {
                        ownBuilder.jti(byIp, relation, relation.abhe(), routerType);
                    }
                    if (relation.abhe() == byMac.__ncc0f284b8ba3a2d24757c4e2()) {
                        ownBuilder.jti(byIp, relation, relation.abha(), routerType);
                    }
                }
            }

            if (ownBuilder.jth() > 0) {
                ownBuilder.jtj();
                yield return new ResultRow(id, name, byMac.aaqu(), ownBuilder.jtf(), ownBuilder.jtg());
            }
        }

        // Each category in CategoryInfo.erb filters the codes from byMac.aasb().msd() through erh.
        CategoryInfo[] byVendor = CategoryInfo.erb;

        for (int i = 0; i < byVendor.Length; i++) {
            CategoryInfo typeOfVendor = byVendor[i];
            List<string> vendorParams = typeOfVendor.erh(byMac.aasb().msd());

            // The id is incremented whenever the list is non-empty, even if every code's key is
            // disabled and the group ends up with no rows.
            if (vendorParams.Count > 0) {
                id += 1;
                name = typeOfVendor.ere();

                foreach (string code in vendorParams) {
                    // The gating key is a StringTable prefix joined with the parameter code.
                    if (!jkz(string.Concat(StringTable.hex(-1536252072), code))) {
                        continue;
                    }
                    string codeName = aio.mpo(code);
                    string value = byMac.aasb().mrz(code);
                    yield return new ResultRow(id, name, codeName, value);
                }
            }
        }
    }

    public override gs __n2681259597edab3e8847fc5b() {
        return gs.Details;
    }
}
