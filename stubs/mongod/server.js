// Stand-in for a MongoDB server, written for this project's calls only: it speaks enough of the wire
// protocol (OP_MSG, OP_QUERY handshake) for the C# driver and keeps all data in memory.
'use strict';
const net = require('net');
const { BSON, EJSON, Binary, ObjectId, Long, Timestamp, Decimal128, UUID } = require('bson');
const { Context, evalExpr } = require('mingo/core');
const { Aggregator } = require('mingo/aggregator');
const { Query } = require('mingo/query');
const { updateOne } = require('mingo/updater');
const { resolve, cloneDeep } = require('mingo/util');

// Binary's default toString decodes UTF-8 (lossy); mingo compares custom objects by toString.
const binToString = Binary.prototype.toString;
Binary.prototype.toString = function (enc) { return enc ? binToString.call(this, enc) : this.sub_type + ':' + binToString.call(this, 'hex'); };
// Decimal128's toString is its text, which neither sorts nor equates by value ("10" < "9", "1.0" != "1").
const decToString = Decimal128.prototype.toString;
Decimal128.prototype.toString = function () {
  const b = Buffer.alloc(8); b.writeDoubleBE(Number(decToString.call(this)));
  if (b[0] & 0x80) for (let i = 0; i < 8; i++) b[i] ^= 0xff; else b[0] ^= 0x80;
  return b.toString('hex');
};

class MongoError extends Error { constructor(code, msg) { super(msg); this.code = code; } }
const CODE_NAMES = { 11000: 'DuplicateKey', 121: 'DocumentValidationFailure', 48: 'NamespaceExists', 26: 'NamespaceNotFound', 59: 'CommandNotFound', 43: 'CursorNotFound', 166: 'CommandNotSupportedOnView', 2: 'BadValue', 9: 'FailedToParse', 251: 'NoSuchTransaction', 85: 'IndexOptionsConflict', 86: 'IndexKeySpecsConflict' };
const key = (v) => EJSON.stringify(v === undefined ? null : v, { relaxed: false });
const clone = (v) => BSON.deserialize(BSON.serialize({ v }, { ignoreUndefined: true })).v;

// ---- mingo context: all operators, $lookup replaced (mingo runs a $lookup pipeline over the whole
// foreign collection even when localField/foreignField are given).
const vals = (v) => (v === undefined || v === null ? [null] : Array.isArray(v) ? v : [v]);
function $lookup(coll, expr, options) {
  const foreign = expr.from ? options.collectionResolver(expr.from) : [];
  const agg = expr.pipeline && new Aggregator(expr.pipeline, options);
  const fkeys = expr.localField !== undefined && foreign.map((f) => vals(resolve(f, expr.foreignField)).map(key));
  return coll.map((o) => {
    let docs = foreign;
    if (expr.localField !== undefined) {
      const local = new Set(vals(resolve(o, expr.localField)).map(key));
      docs = docs.filter((f, i) => fkeys[i].some((k) => local.has(k)));
    }
    if (agg) {
      const variables = evalExpr(o, expr.let || {}, options);
      docs = agg.run(docs, options.constructor.init(options).update({ root: null, variables }));
    }
    return { ...o, [expr.as]: docs.map((d) => cloneDeep(d)) };
  });
}
// In expressions MongoDB tells a missing field from null ($eq: ['$missing', null] is false), and
// $setUnion gives null when an argument is null or missing.
const X = require('mingo/operators/expression');
const missingApart = (f, apart) => (o, e, opt) => { const [a, b] = evalExpr(o, e, opt); return (a === undefined) !== (b === undefined) ? apart : X[f](o, e, opt); };
const ctx = Context.init({
  accumulator: require('mingo/operators/accumulator'),
  expression: { ...X, $eq: missingApart('$eq', false), $ne: missingApart('$ne', true),
    $setUnion: (o, e, opt) => (Array.isArray(e) && evalExpr(o, e, opt).some((v) => v == null) ? null : X.$setUnion(o, e, opt)) },
  pipeline: { ...require('mingo/operators/pipeline'), $lookup },
  projection: require('mingo/operators/projection'),
  query: require('mingo/operators/query'),
  window: require('mingo/operators/window'),
});

// ---- $jsonSchema for the keywords the project's schemas use
function bsonTypeOf(v) {
  if (v === null) return ['null'];
  if (typeof v === 'boolean') return ['bool'];
  if (typeof v === 'number') return Number.isInteger(v) ? ['int', 'long', 'double', 'number'] : ['double', 'number'];
  if (typeof v === 'string') return ['string'];
  if (Array.isArray(v)) return ['array'];
  if (v instanceof Date) return ['date'];
  if (v instanceof Binary) return ['binData'];
  if (v instanceof ObjectId) return ['objectId'];
  if (v instanceof Decimal128) return ['decimal', 'number'];
  if (v instanceof Timestamp) return ['timestamp'];
  if (v instanceof Long) return ['long', 'number'];
  if (v instanceof RegExp || v?._bsontype === 'BSONRegExp') return ['regex'];
  if (v?._bsontype) return [v._bsontype.toLowerCase()];
  return ['object'];
}
const JSON_TYPES = { object: ['object'], array: ['array'], string: ['string'], number: ['number'], boolean: ['bool'], null: ['null'], integer: ['int'] };
function schemaOk(s, v) {
  const types = bsonTypeOf(v);
  if (s.bsonType !== undefined && ![].concat(s.bsonType).some((t) => types.includes(t))) return false;
  if (s.type !== undefined && ![].concat(s.type).some((t) => (JSON_TYPES[t] || [t]).some((x) => types.includes(x)))) return false;
  if (s.enum && !s.enum.some((e) => key(e) === key(v))) return false;
  if (types[0] === 'object') {
    if (s.required && s.required.some((k) => v[k] === undefined)) return false;
    const props = s.properties || {};
    for (const [k, x] of Object.entries(v)) {
      if (x === undefined) continue;
      if (props[k]) { if (!schemaOk(props[k], x)) return false; }
      else if (s.additionalProperties === false) return false;
      else if (typeof s.additionalProperties === 'object' && !schemaOk(s.additionalProperties, x)) return false;
    }
  }
  if (types[0] === 'array' && s.items) {
    if (Array.isArray(s.items)) { if (s.items.some((it, i) => i < v.length && !schemaOk(it, v[i]))) return false; }
    else if (v.some((x) => !schemaOk(s.items, x))) return false;
  }
  return true;
}

// ---- store
const dbs = new Map(); // name -> Map(collName -> coll)
const getDb = (name, make) => { if (!dbs.has(name) && make) dbs.set(name, new Map()); return dbs.get(name); };
const ns = (db, c) => `${db}.${c}`;
function newColl(name, options = {}) {
  return { name, options, uuid: new UUID(), docs: [], indexes: options.viewOn ? [] : [{ v: 2, key: { _id: 1 }, name: '_id_' }] };
}
function getColl(db, name, make, txn) {
  const d = getDb(db, make);
  if (!d) return undefined;
  let c = d.get(name);
  if (!c && make) { c = newColl(name); d.set(name, c); if (txn) txn.undo.push(() => d.delete(name)); }
  if (c && make && c.options.viewOn) throw new MongoError(166, `Namespace ${ns(db, name)} is a view, not a collection`);
  return c;
}
const opts = (db, processingMode = 0) => ({ context: ctx, processingMode, collectionResolver: (n) => readDocs(db, n), jsonSchemaValidator: (s) => (d) => schemaOk(s, d) });
function readDocs(db, name) {
  const c = getColl(db, name);
  if (!c) return [];
  if (!c.options.viewOn) return c.docs;
  return new Aggregator(c.options.pipeline || [], opts(db, 1)).run(readDocs(db, c.options.viewOn));
}
// MongoDB refuses a $jsonSchema with an empty 'required' list anywhere in it.
function checkSchema(s) {
  if (!s || typeof s !== 'object') return;
  if (Array.isArray(s.required) && !s.required.length) throw new MongoError(9, "$jsonSchema keyword 'required' cannot be an empty array");
  Object.values(s).forEach(checkSchema);
}
function checkValid(db, c, doc, old, cmd) {
  const o = c.options;
  if (!o.validator || cmd?.bypassDocumentValidation || o.validationLevel === 'off' || o.validationAction === 'warn') return;
  const q = new Query(o.validator, opts(db));
  if (old && o.validationLevel === 'moderate' && !q.test(old)) return;
  if (!q.test(doc)) throw Object.assign(new MongoError(121, 'Document failed validation'), { errInfo: { failingDocumentId: doc._id, details: {} } });
}
const ixKeys = new WeakMap(); // stored documents are never changed in place, so their index keys can be kept
function ixKey(db, ix, d) {
  let m = ixKeys.get(d);
  if (!m) ixKeys.set(d, (m = new Map()));
  if (!m.has(ix)) {
    const fields = Object.keys(ix.key);
    const skip = (ix.sparse && fields.every((f) => resolve(d, f) === undefined)) || (ix.partialFilterExpression && !new Query(ix.partialFilterExpression, opts(db)).test(d));
    m.set(ix, skip ? null : key(fields.map((f) => resolve(d, f) ?? null)));
  }
  return m.get(ix);
}
function checkUnique(db, c, doc, skip) {
  for (const ix of c.indexes) {
    if (!ix.unique && ix.name !== '_id_') continue;
    const k = ixKey(db, ix, doc);
    if (k !== null && c.docs.some((d) => d !== skip && ixKey(db, ix, d) === k)) {
      const kv = Object.fromEntries(Object.keys(ix.key).map((f) => [f, resolve(doc, f) ?? null]));
      throw Object.assign(new MongoError(11000, `E11000 duplicate key error collection: ${ns(db, c.name)} index: ${ix.name} dup key: ${EJSON.stringify(kv)}`), { keyPattern: ix.key, keyValue: kv });
    }
  }
}

// ---- sessions, transactions, change events
const sessions = new Map(); // lsid hex -> { txnNumber, undo, events }
const events = []; const waiters = new Set();
let seq = 0;
function txnOf(cmd) {
  if (!cmd.lsid || cmd.autocommit !== false) return null;
  const id = cmd.lsid.id.toString('hex');
  let s = sessions.get(id);
  const n = Number(cmd.txnNumber);
  if (cmd.startTransaction) { if (s) rollback(s); s = { txnNumber: n, undo: [], events: [] }; sessions.set(id, s); }
  if (!s || s.txnNumber !== n || s.aborted) throw new MongoError(251, `Transaction ${n} has been aborted or is not in progress`);
  return s;
}
// A statement that fails inside a transaction aborts it, as MongoDB does.
function abortOnError(cmd) {
  const s = cmd.autocommit === false && cmd.lsid && sessions.get(cmd.lsid.id.toString('hex'));
  if (s && s.txnNumber === Number(cmd.txnNumber)) { rollback(s); s.aborted = true; }
}
function rollback(s) { while (s.undo.length) s.undo.pop()(); s.events = []; }
function emit(db, c, op, before, after, txn) {
  const ev = { db, coll: c.name, c, op, before, after, wall: new Date() };
  if (txn) return txn.events.push(ev);
  publish([ev]);
}
function publish(evs) {
  for (const ev of evs) { ev.seq = ++seq; events.push(ev); }
  for (const w of waiters) w();
}
function write(db, c, old, neu, txn, op) {
  const at = c.docs.indexOf(old);
  if (old && neu) c.docs[at] = neu;
  else if (neu) c.docs.push(neu);
  else c.docs.splice(at, 1);
  if (txn) txn.undo.push(() => {
    if (neu) c.docs.splice(c.docs.indexOf(neu), 1, ...(old ? [old] : [])); else c.docs.splice(at, 0, old);
  });
  emit(db, c, op, old, neu, txn);
}
const token = (n) => ({ _data: n.toString(16).padStart(16, '0') });
function changeDoc(ev, cur) {
  const d = { _id: token(ev.seq), operationType: ev.op, clusterTime: new Timestamp({ t: Math.floor(ev.wall / 1000), i: ev.seq }), wallTime: ev.wall, ns: { db: ev.db, coll: ev.coll }, documentKey: { _id: (ev.after || ev.before)._id } };
  if (ev.op === 'update') {
    const updatedFields = {}; const removedFields = [];
    for (const [k, v] of Object.entries(ev.after)) if (key(v) !== key(ev.before[k])) updatedFields[k] = v;
    for (const k of Object.keys(ev.before)) if (!(k in ev.after)) removedFields.push(k);
    d.updateDescription = { updatedFields, removedFields, truncatedArrays: [] };
    if (cur.fullDocument && cur.fullDocument !== 'default') d.fullDocument = ev.c.docs.find((x) => key(x._id) === key(ev.after._id)) ?? null;
  } else if (ev.op !== 'delete') d.fullDocument = ev.after;
  if (ev.op !== 'insert' && ['whenAvailable', 'required'].includes(cur.fullDocumentBeforeChange)) d.fullDocumentBeforeChange = ev.c.options.changeStreamPreAndPostImages?.enabled ? ev.before : null;
  return d;
}

// ---- cursors
const cursors = new Map(); let nextCursor = 1;
function cursorReply(nsName, docs, batchSize, field = 'firstBatch') {
  const n = batchSize === undefined || batchSize === null || batchSize <= 0 ? (field === 'firstBatch' ? 101 : docs.length) : Number(batchSize);
  const batch = docs.slice(0, n); const rest = docs.slice(n);
  let id = 0;
  if (rest.length) { id = nextCursor++; cursors.set(id, { ns: nsName, docs: rest }); }
  return { cursor: { [field]: batch, id: Long.fromNumber(id), ns: nsName }, ok: 1 };
}
async function changeBatch(id, cur, maxTimeMS, field) {
  const take = () => {
    const out = [];
    for (const ev of events) {
      if (ev.seq <= cur.pos) continue;
      cur.pos = ev.seq;
      if ((cur.db && ev.db !== cur.db) || (cur.coll && ev.coll !== cur.coll)) continue;
      out.push(changeDoc(ev, cur));
    }
    return new Aggregator(cur.pipeline, opts(cur.db || 'admin')).run(out);
  };
  const deadline = Date.now() + maxTimeMS;
  let batch = take();
  while (!batch.length && Date.now() < deadline) {
    await new Promise((res) => { const w = () => { waiters.delete(w); clearTimeout(t); res(); }; const t = setTimeout(w, deadline - Date.now()); waiters.add(w); });
    batch = take();
  }
  return { cursor: { [field]: batch, id: Long.fromNumber(id), ns: cur.ns, postBatchResumeToken: token(cur.pos) }, ok: 1 };
}

// ---- write helpers
function upsertBase(q) {
  const base = {};
  for (const [k, v] of Object.entries(q || {})) {
    if (k === '$and') v.forEach((x) => Object.assign(base, upsertBase(x)));
    else if (!k.startsWith('$') && !(v && typeof v === 'object' && v.constructor === Object && Object.keys(v).some((x) => x.startsWith('$')))) base[k] = v;
    else if (v && v.$eq !== undefined) base[k] = v.$eq;
  }
  const out = {};
  for (const [k, v] of Object.entries(base)) { let o = out; const p = k.split('.'); p.slice(0, -1).forEach((x) => (o = o[x] = o[x] || {})); o[p[p.length - 1]] = v; }
  return out;
}
function applyUpdate(db, doc, u, arrayFilters, inserting) {
  if (!Array.isArray(u) && !Object.keys(u).some((k) => k.startsWith('$'))) return { _id: doc._id, ...clone(u) };
  let mod = u;
  if (!Array.isArray(u)) {
    mod = { ...u }; const soi = mod.$setOnInsert; delete mod.$setOnInsert;
    if (inserting && soi) mod.$set = { ...(mod.$set || {}), ...soi };
    if (inserting && mod.$set && mod.$set._id !== undefined) { doc = { _id: mod.$set._id, ...doc }; mod.$set = { ...mod.$set }; delete mod.$set._id; if (!Object.keys(mod.$set).length) delete mod.$set; }
    if (!Object.keys(mod).length) return doc;
  }
  const arr = [clone(doc)];
  updateOne(arr, {}, clone(mod), { arrayFilters, cloneMode: 'deep' }, opts(db));
  return arr[0];
}
const withId = ({ _id, ...d }) => ({ _id: _id === undefined ? new ObjectId() : _id, ...d });
function writeError(e, index) {
  if (!(e instanceof MongoError)) throw e;
  const we = { index, code: e.code, errmsg: e.message };
  if (e.errInfo) we.errInfo = e.errInfo;
  if (e.keyValue) { we.keyPattern = e.keyPattern; we.keyValue = e.keyValue; }
  return we;
}
function find(db, c, filter, { sort, skip, limit, projection } = {}) {
  let cur = new Query(filter || {}, opts(db)).find(readDocs(db, c), projection && Object.keys(projection).length ? projection : undefined);
  if (sort && Object.keys(sort).length) cur = cur.sort(sort);
  if (skip) cur = cur.skip(Number(skip));
  if (limit) cur = cur.limit(Math.abs(Number(limit)));
  return cur.all();
}

// ---- commands
let connections = 0;
const commands = {
  hello(cmd, db, conn) {
    return { helloOk: true, ismaster: true, isWritablePrimary: true, secondary: false, setName: 'rs0', setVersion: 1, hosts: [conn.host], primary: conn.host, me: conn.host, electionId: new ObjectId('7fffffff0000000000000001'),
      lastWrite: { opTime: { ts: new Timestamp({ t: Math.floor(Date.now() / 1000), i: 1 }), t: Long.fromNumber(1) }, lastWriteDate: new Date() },
      maxBsonObjectSize: 16777216, maxMessageSizeBytes: 48000000, maxWriteBatchSize: 100000, localTime: new Date(), logicalSessionTimeoutMinutes: 30,
      connectionId: conn.id, minWireVersion: 0, maxWireVersion: 21, readOnly: false, ok: 1 };
  },
  ping: () => ({ ok: 1 }),
  buildInfo: () => ({ version: '7.0.0', versionArray: [7, 0, 0, 0], gitVersion: 'stand-in', bits: 64, maxBsonObjectSize: 16777216, ok: 1 }),
  endSessions(cmd) {
    for (const l of cmd.endSessions) { const id = l.id.toString('hex'); const s = sessions.get(id); if (s) { rollback(s); sessions.delete(id); } }
    return { ok: 1 };
  },
  listDatabases(cmd) {
    let list = [...dbs].filter(([, d]) => d.size).map(([name]) => ({ name, sizeOnDisk: 8192, empty: false }));
    if (cmd.filter) list = new Query(cmd.filter, opts('admin')).find(list).all();
    return { databases: cmd.nameOnly ? list.map((d) => ({ name: d.name })) : list, totalSize: 8192 * list.length, ok: 1 };
  },
  dropDatabase(cmd, db) { dbs.delete(db); return { dropped: db, ok: 1 }; },
  create(cmd, db) {
    const d = getDb(db, true);
    if (d.has(cmd.create)) throw new MongoError(48, `Collection ${ns(db, cmd.create)} already exists.`);
    checkSchema(cmd.validator?.$jsonSchema);
    const o = {};
    for (const k of ['validator', 'validationLevel', 'validationAction', 'viewOn', 'pipeline', 'capped', 'size', 'max', 'collation', 'changeStreamPreAndPostImages']) if (cmd[k] !== undefined) o[k] = cmd[k];
    d.set(cmd.create, newColl(cmd.create, o));
    return { ok: 1 };
  },
  collMod(cmd, db) {
    const c = getColl(db, cmd.collMod);
    if (!c) throw new MongoError(26, 'ns does not exist');
    checkSchema(cmd.validator?.$jsonSchema);
    for (const k of ['validator', 'validationLevel', 'validationAction', 'viewOn', 'pipeline', 'changeStreamPreAndPostImages']) if (cmd[k] !== undefined) c.options[k] = cmd[k];
    return { ok: 1 };
  },
  drop(cmd, db) {
    const d = getDb(db);
    if (!d || !d.has(cmd.drop)) throw new MongoError(26, 'ns not found');
    const c = d.get(cmd.drop); d.delete(cmd.drop);
    return { nIndexesWas: c.indexes.length, ns: ns(db, cmd.drop), ok: 1 };
  },
  listCollections(cmd, db) {
    let list = [...(getDb(db) || new Map()).values()].map((c) => ({ name: c.name, type: c.options.viewOn ? 'view' : 'collection', options: { ...c.options }, info: { readOnly: !!c.options.viewOn, uuid: c.uuid }, ...(c.options.viewOn ? {} : { idIndex: c.indexes[0] }) }));
    if (cmd.filter) list = new Query(cmd.filter, opts(db)).find(list).all();
    if (cmd.nameOnly) list = list.map((c) => ({ name: c.name, type: c.type }));
    return cursorReply(ns(db, '$cmd.listCollections'), list, cmd.cursor?.batchSize);
  },
  createIndexes(cmd, db) {
    const created = !getColl(db, cmd.createIndexes);
    const c = getColl(db, cmd.createIndexes, true);
    const before = c.indexes.length;
    for (const ix of cmd.indexes) {
      const spec = { v: 2, ...ix };
      const same = c.indexes.find((x) => x.name === spec.name || key(x.key) === key(spec.key));
      if (same && (same.name !== spec.name || key(same.key) !== key(spec.key) || !!same.unique !== !!spec.unique)) throw new MongoError(same.name === spec.name ? 86 : 85, `An existing index has the same ${same.name === spec.name ? 'name' : 'key pattern'} as the requested index: ${same.name}`);
      if (same) continue;
      if (spec.unique) { const seen = new Set(); for (const d of c.docs) { const k = ixKey(db, spec, d); if (k !== null && seen.has(k)) throw new MongoError(11000, `E11000 duplicate key error collection: ${ns(db, c.name)} index: ${spec.name}`); seen.add(k); } }
      c.indexes.push(spec);
    }
    return { createdCollectionAutomatically: created, numIndexesBefore: before, numIndexesAfter: c.indexes.length, ok: 1 };
  },
  listIndexes(cmd, db) {
    const c = getColl(db, cmd.listIndexes);
    if (!c) throw new MongoError(26, `ns does not exist: ${ns(db, cmd.listIndexes)}`);
    return cursorReply(ns(db, cmd.listIndexes), c.indexes, cmd.cursor?.batchSize);
  },
  dropIndexes(cmd, db) {
    const c = getColl(db, cmd.dropIndexes);
    if (!c) throw new MongoError(26, 'ns not found');
    const names = [].concat(cmd.index);
    c.indexes = c.indexes.filter((x) => x.name === '_id_' || !(cmd.index === '*' || names.includes(x.name) || key(x.key) === key(cmd.index)));
    return { ok: 1 };
  },
  insert(cmd, db) {
    const txn = txnOf(cmd); const c = getColl(db, cmd.insert, true, txn);
    let n = 0; const writeErrors = [];
    for (const [i, raw] of cmd.documents.entries()) {
      try { const doc = withId(raw); checkValid(db, c, doc, null, cmd); checkUnique(db, c, doc); write(db, c, null, doc, txn, 'insert'); n++; }
      catch (e) { writeErrors.push(writeError(e, i)); if (cmd.ordered !== false) break; }
    }
    return { n, ...(writeErrors.length ? { writeErrors } : {}), ok: 1 };
  },
  update(cmd, db) {
    const txn = txnOf(cmd); const c = getColl(db, cmd.update, true, txn);
    let n = 0, nModified = 0; const upserted = [], writeErrors = [];
    for (const [i, u] of cmd.updates.entries()) {
      try {
        let matched = new Query(u.q || {}, opts(db)).find(c.docs).all();
        if (!u.multi) matched = matched.slice(0, 1);
        if (!matched.length && u.upsert) {
          const doc = withId(applyUpdate(db, upsertBase(u.q), u.u, u.arrayFilters, true));
          checkValid(db, c, doc, null, cmd); checkUnique(db, c, doc); write(db, c, null, doc, txn, 'insert');
          n++; upserted.push({ index: i, _id: doc._id });
        }
        for (const old of matched) {
          const neu = applyUpdate(db, old, u.u, u.arrayFilters, false);
          n++;
          if (key(neu) === key(old)) continue;
          checkValid(db, c, neu, old, cmd); checkUnique(db, c, neu, old);
          write(db, c, old, neu, txn, Array.isArray(u.u) || Object.keys(u.u).some((k) => k.startsWith('$')) ? 'update' : 'replace');
          nModified++;
        }
      } catch (e) { writeErrors.push(writeError(e, i)); if (cmd.ordered !== false) break; }
    }
    return { n, nModified, ...(upserted.length ? { upserted } : {}), ...(writeErrors.length ? { writeErrors } : {}), ok: 1 };
  },
  delete(cmd, db) {
    const txn = txnOf(cmd); const c = getColl(db, cmd.delete, false);
    if (c && c.options.viewOn) throw new MongoError(166, 'Namespace is a view, not a collection');
    let n = 0;
    for (const d of cmd.deletes) {
      if (!c) break;
      let matched = new Query(d.q || {}, opts(db)).find(c.docs).all();
      if (Number(d.limit) === 1) matched = matched.slice(0, 1);
      for (const old of matched) { write(db, c, old, null, txn, 'delete'); n++; }
    }
    return { n, ok: 1 };
  },
  findAndModify(cmd, db) {
    const txn = txnOf(cmd); const c = getColl(db, cmd.findAndModify, true, txn);
    const old = find(db, cmd.findAndModify, cmd.query, { sort: cmd.sort, limit: 1 })[0];
    let neu = null, upserted;
    if (cmd.remove) { if (old) write(db, c, old, null, txn, 'delete'); }
    else if (old) { neu = applyUpdate(db, old, cmd.update, cmd.arrayFilters, false); checkValid(db, c, neu, old); checkUnique(db, c, neu, old); write(db, c, old, neu, txn, Array.isArray(cmd.update) || Object.keys(cmd.update).some((k) => k.startsWith('$')) ? 'update' : 'replace'); }
    else if (cmd.upsert) { neu = withId(applyUpdate(db, upsertBase(cmd.query), cmd.update, cmd.arrayFilters, true)); checkValid(db, c, neu); checkUnique(db, c, neu); write(db, c, null, neu, txn, 'insert'); upserted = neu._id; }
    let value = cmd.new ? neu : old;
    if (value && cmd.fields) value = new Query({}, opts(db)).find([value], cmd.fields).all()[0];
    return { lastErrorObject: { n: old || neu ? 1 : 0, updatedExisting: !!(old && !cmd.remove), ...(upserted !== undefined ? { upserted } : {}) }, value: value ?? null, ok: 1 };
  },
  find(cmd, db) {
    txnOf(cmd);
    const docs = find(db, cmd.find, cmd.filter, cmd);
    return cursorReply(ns(db, cmd.find), cmd.singleBatch ? docs.slice(0, cmd.batchSize || docs.length) : docs, cmd.batchSize);
  },
  count(cmd, db) { txnOf(cmd); return { n: find(db, cmd.count, cmd.query, cmd).length, ok: 1 }; },
  distinct(cmd, db) {
    const out = new Map();
    for (const d of find(db, cmd.distinct, cmd.query)) for (const v of [].concat(resolve(d, cmd.key) ?? [])) out.set(key(v), v);
    return { values: [...out.values()], ok: 1 };
  },
  aggregate(cmd, db) {
    txnOf(cmd);
    const [first, ...rest] = cmd.pipeline;
    if (first && first.$changeStream) {
      const cs = first.$changeStream; const start = cs.resumeAfter || cs.startAfter;
      const cur = { change: true, db: cs.allChangesForCluster ? null : db, coll: cmd.aggregate === 1 ? null : cmd.aggregate, pipeline: rest, fullDocument: cs.fullDocument, fullDocumentBeforeChange: cs.fullDocumentBeforeChange,
        ns: cmd.aggregate === 1 ? ns(db, '$cmd.aggregate') : ns(db, cmd.aggregate), pos: start ? parseInt(start._data, 16) : seq };
      const id = nextCursor++; cursors.set(id, cur);
      return { cursor: { firstBatch: [], id: Long.fromNumber(id), ns: cur.ns, postBatchResumeToken: token(cur.pos) }, ok: 1 };
    }
    const input = cmd.aggregate === 1 ? [] : readDocs(db, cmd.aggregate);
    const docs = new Aggregator(cmd.pipeline, opts(db, 1)).run(input);
    return cursorReply(ns(db, cmd.aggregate === 1 ? '$cmd.aggregate' : cmd.aggregate), docs, cmd.cursor?.batchSize);
  },
  async getMore(cmd) {
    const id = Number(cmd.getMore); const cur = cursors.get(id);
    if (!cur) throw new MongoError(43, `cursor id ${id} not found`);
    if (cur.change) return changeBatch(id, cur, cmd.maxTimeMS === undefined ? 1000 : Number(cmd.maxTimeMS), 'nextBatch');
    const batch = cur.docs.splice(0, cmd.batchSize > 0 ? Number(cmd.batchSize) : cur.docs.length);
    if (!cur.docs.length) cursors.delete(id);
    return { cursor: { nextBatch: batch, id: Long.fromNumber(cur.docs.length ? id : 0), ns: cur.ns }, ok: 1 };
  },
  killCursors(cmd) {
    const ids = cmd.cursors.map(Number);
    ids.forEach((id) => cursors.delete(id));
    return { cursorsKilled: ids.map((i) => Long.fromNumber(i)), cursorsNotFound: [], cursorsAlive: [], cursorsUnknown: [], ok: 1 };
  },
  commitTransaction(cmd) { const s = txnOf(cmd); const evs = s.events; s.undo = []; s.events = []; publish(evs); return { ok: 1 }; },
  abortTransaction(cmd) { const s = txnOf(cmd); rollback(s); return { ok: 1 }; },
};
commands.isMaster = commands.ismaster = commands.hello;
commands.buildinfo = commands.buildInfo;

async function run(cmd, conn) {
  const name = Object.keys(cmd)[0];
  const db = cmd.$db || 'admin';
  try {
    const f = commands[name];
    if (!f) throw new MongoError(59, `no such command: '${name}'`);
    const r = await f(cmd, db, conn);
    if (r.writeErrors) abortOnError(cmd);
    return r;
  } catch (e) {
    abortOnError(cmd);
    const code = e instanceof MongoError ? e.code : 1;
    if (!(e instanceof MongoError)) console.error(e);
    return { ok: 0, errmsg: e.message, code, codeName: CODE_NAMES[code] || 'InternalError' };
  }
}

// ---- wire protocol
const OP_REPLY = 1, OP_QUERY = 2004, OP_MSG = 2013;
let reqId = 1;
function frame(op, responseTo, body) {
  const h = Buffer.alloc(16);
  h.writeInt32LE(16 + body.length, 0); h.writeInt32LE(reqId++, 4); h.writeInt32LE(responseTo, 8); h.writeInt32LE(op, 12);
  return Buffer.concat([h, body]);
}
const ser = (d) => Buffer.from(BSON.serialize(d, { ignoreUndefined: true }));
async function handle(msg, conn, sock) {
  const requestId = msg.readInt32LE(4), op = msg.readInt32LE(12);
  if (op === OP_QUERY) {
    let p = 20; while (msg[p]) p++; p += 9;
    const q = BSON.deserialize(msg.subarray(p, p + msg.readInt32LE(p)));
    const cmd = q.$query || q;
    const r = await run({ ...cmd, $db: 'admin' }, conn);
    const head = Buffer.alloc(20); head.writeInt32LE(1, 16);
    return sock.write(frame(OP_REPLY, requestId, Buffer.concat([head, ser(r)])));
  }
  if (op !== OP_MSG) return;
  const flags = msg.readUInt32LE(16);
  const end = msg.length - (flags & 1 ? 4 : 0);
  let p = 20, cmd = null; const seqs = {};
  while (p < end) {
    const kind = msg[p++];
    if (kind === 0) { const n = msg.readInt32LE(p); cmd = BSON.deserialize(msg.subarray(p, p + n)); p += n; }
    else {
      const size = msg.readInt32LE(p), stop = p + size; let q = p + 4; while (msg[q]) q++;
      const id = msg.toString('utf8', p + 4, q); q++;
      const docs = []; while (q < stop) { const n = msg.readInt32LE(q); docs.push(BSON.deserialize(msg.subarray(q, q + n))); q += n; }
      seqs[id] = docs; p = stop;
    }
  }
  const r = await run(Object.assign(cmd, seqs), conn);
  if (flags & 2) return;
  const head = Buffer.alloc(5);
  sock.write(frame(OP_MSG, requestId, Buffer.concat([head, ser(r)])));
}

const i = process.argv.indexOf('--port');
const port = i > 0 ? Number(process.argv[i + 1]) : 27017;
const server = net.createServer((sock) => {
  const conn = { id: ++connections, host: `127.0.0.1:${server.address().port}` };
  let buf = Buffer.alloc(0), chain = Promise.resolve();
  sock.on('data', (d) => {
    buf = Buffer.concat([buf, d]);
    while (buf.length >= 4 && buf.length >= buf.readInt32LE(0)) {
      const msg = buf.subarray(0, buf.readInt32LE(0)); buf = buf.subarray(msg.length);
      chain = chain.then(() => handle(msg, conn, sock)).catch((e) => { console.error(e); sock.destroy(); });
    }
  });
  sock.on('error', () => {});
});
server.listen(port, '127.0.0.1', () => console.log(`mongod stand-in listening on 127.0.0.1:${server.address().port}`));
