/*
 * Stand-in for Amazon DynamoDB, which can't be had here: dynalite, a DynamoDB implementation kept
 * in memory, listening on 127.0.0.1:8000 (App.config's DynamoDBServiceURL), with the program's two
 * tables created: Fork2PCTable (hash key ForkID) and Robofork15Demo (hash key NodeID). It prints
 * "ready" once both tables exist and runs until it is stopped. Data is lost when it stops.
 */
const http = require('http')
const dynalite = require('dynalite')

const HOST = '127.0.0.1'
const PORT = 8000
const TABLES = { Fork2PCTable: 'ForkID', Robofork15Demo: 'NodeID' }

function createTable (name, hashKey) {
  const body = JSON.stringify({
    TableName: name,
    AttributeDefinitions: [{ AttributeName: hashKey, AttributeType: 'N' }],
    KeySchema: [{ AttributeName: hashKey, KeyType: 'HASH' }],
    ProvisionedThroughput: { ReadCapacityUnits: 5, WriteCapacityUnits: 5 }
  })
  // dynalite checks that a request is signed, not the signature itself.
  const headers = {
    'Content-Type': 'application/x-amz-json-1.0',
    'X-Amz-Target': 'DynamoDB_20120810.CreateTable',
    'X-Amz-Date': new Date().toISOString().replace(/[-:]|\.\d+/g, ''),
    Authorization: 'AWS4-HMAC-SHA256 Credential=local/20000101/us-east-1/dynamodb/aws4_request, ' +
      'SignedHeaders=host;x-amz-date;x-amz-target, Signature=local'
  }
  return new Promise((resolve, reject) => {
    const req = http.request({ host: HOST, port: PORT, method: 'POST', path: '/', headers }, res => {
      let text = ''
      res.on('data', chunk => { text += chunk })
      res.on('end', () => res.statusCode === 200 ? resolve() : reject(new Error(name + ': ' + text)))
    })
    req.on('error', reject)
    req.end(body)
  })
}

const server = dynalite({ createTableMs: 0 })
server.listen(PORT, HOST, async () => {
  try {
    for (const name of Object.keys(TABLES)) await createTable(name, TABLES[name])
    console.log('ready')
  } catch (err) {
    console.error(err.message)
    process.exit(1)
  }
})
