-- Stand-in for the company server's databases: every table and column that the app's SQL names.
DROP DATABASE IF EXISTS jtestes;
DROP DATABASE IF EXISTS agrovisitas;
CREATE DATABASE jtestes CHARACTER SET utf8mb4;
CREATE DATABASE agrovisitas CHARACTER SET utf8mb4;

-- administrative
CREATE TABLE jtestes.usuarios (Usuario INT PRIMARY KEY, Nome VARCHAR(60) NOT NULL, Login VARCHAR(30) NOT NULL,
    Senha CHAR(32) NOT NULL);
CREATE TABLE jtestes.vendedores (Vendedor INT PRIMARY KEY, Nome VARCHAR(60) NOT NULL);
CREATE TABLE jtestes.clientes (cliente INT PRIMARY KEY, Nome VARCHAR(60) NOT NULL, Fantasia VARCHAR(60) NOT NULL,
    CPFCNPJ VARCHAR(18) NOT NULL DEFAULT '', Telefone1 VARCHAR(20) NOT NULL DEFAULT '', Telefone2 VARCHAR(20) NOT NULL DEFAULT '',
    EMail VARCHAR(60) NOT NULL DEFAULT '', CEP VARCHAR(9) NOT NULL DEFAULT '', Endereco VARCHAR(60) NOT NULL DEFAULT '',
    Numero VARCHAR(10) NOT NULL DEFAULT '', Complemento VARCHAR(30) NOT NULL DEFAULT '', Bairro VARCHAR(40) NOT NULL DEFAULT '',
    Cidade VARCHAR(40) NOT NULL DEFAULT '', UF CHAR(2) NOT NULL DEFAULT '');
CREATE TABLE jtestes.enderecos (Id INT PRIMARY KEY, Codigo INT NOT NULL, Tipo CHAR(1) NOT NULL, Fantasia VARCHAR(60) NOT NULL,
    IE VARCHAR(20) NOT NULL DEFAULT '', CEP INT NOT NULL DEFAULT 0, Logradouro VARCHAR(60) NOT NULL DEFAULT '',
    Numero VARCHAR(10) NOT NULL DEFAULT '', Complemento VARCHAR(30) NOT NULL DEFAULT '', Bairro VARCHAR(40) NOT NULL DEFAULT '',
    UF CHAR(2) NOT NULL DEFAULT '');
CREATE TABLE jtestes.cli_culturas (Id INT PRIMARY KEY, Propriedade INT NOT NULL, AreaPlantada DECIMAL(12,2) NOT NULL,
    CodCultura INT NOT NULL);

-- operational
CREATE TABLE agrovisitas.culturas (id INT PRIMARY KEY, nomecomum VARCHAR(60) NOT NULL, especie VARCHAR(60) NOT NULL,
    grupo VARCHAR(40) NOT NULL);
CREATE TABLE agrovisitas.variantes (id INT PRIMARY KEY, denominacao VARCHAR(60) NOT NULL, Cultura INT NOT NULL,
    tiporegistro VARCHAR(30) NOT NULL, requerente VARCHAR(60) NOT NULL, situacao VARCHAR(30) NOT NULL, pedido VARCHAR(30) NOT NULL,
    transformacao VARCHAR(60) NOT NULL, regiaoadaptacao VARCHAR(60) NOT NULL, dataregistro DATE NOT NULL);
CREATE TABLE agrovisitas.defensivos (registro VARCHAR(20) PRIMARY KEY, marca VARCHAR(60) NOT NULL, ingredientes VARCHAR(200) NOT NULL,
    tipo VARCHAR(40) NOT NULL, empresa VARCHAR(60) NOT NULL, dataregistro DATE NOT NULL, toxicidade INT NOT NULL,
    periculosidade INT NOT NULL);
CREATE TABLE agrovisitas.pragas_insetos (id INT PRIMARY KEY, cultura VARCHAR(60) NOT NULL, especie VARCHAR(60) NOT NULL,
    nomecomum1 VARCHAR(60), nomecomum2 VARCHAR(60));
CREATE TABLE agrovisitas.pragas_plantas (id INT PRIMARY KEY, especie VARCHAR(60) NOT NULL, nomecomum VARCHAR(60),
    nomecomum1 VARCHAR(60), nomecomum2 VARCHAR(60), nomecomum3 VARCHAR(60));
CREATE TABLE agrovisitas.visita (Id INT PRIMARY KEY, Lote INT NOT NULL, Data DATETIME NOT NULL, Profissional INT NOT NULL,
    Feita CHAR(1) NOT NULL, Realizada DATE, Obs VARCHAR(255) NOT NULL, ProximaVisita DATE);
CREATE TABLE agrovisitas.visita_analise_solo (Id INT PRIMARY KEY, Visita INT NOT NULL, Amostra VARCHAR(60) NOT NULL,
    LocalAmostra VARCHAR(60) NOT NULL, DataColeta DATE NOT NULL, DataAnalise DATE, Analise TEXT NOT NULL);
CREATE TABLE agrovisitas.visita_ervas_daninhas (Id INT PRIMARY KEY, Visita INT NOT NULL, Praga INT NOT NULL, Gravidade INT NOT NULL,
    IncluiTratamento BOOLEAN NOT NULL);
CREATE TABLE agrovisitas.visita_insetos_pragas (Id INT PRIMARY KEY, Visita INT NOT NULL, Praga INT NOT NULL, Gravidade INT NOT NULL,
    IncluiTratamento BOOLEAN NOT NULL);
CREATE TABLE agrovisitas.visita_pluviometria (Id INT PRIMARY KEY, Visita INT NOT NULL, Data DATE NOT NULL,
    MMIncidencia DECIMAL(8,1) NOT NULL);
CREATE TABLE agrovisitas.visita_tratamento (Id INT PRIMARY KEY, Visita INT NOT NULL, Agua DECIMAL(12,1) NOT NULL,
    Aplicacao VARCHAR(60) NOT NULL, OrdemAgua INT NOT NULL, Vazao DECIMAL(12,1) NOT NULL, UnidadeVazao VARCHAR(20) NOT NULL,
    EPI BOOLEAN NOT NULL, Repeticoes INT NOT NULL, Intervalo INT NOT NULL, Tipo INT NOT NULL);
CREATE TABLE agrovisitas.visita_tratamento_produtos (Id INT PRIMARY KEY, Visita INT NOT NULL, Tratamento INT NOT NULL,
    Produto VARCHAR(20) NOT NULL, Qtde DECIMAL(12,1) NOT NULL, Ordem INT NOT NULL);
CREATE TABLE agrovisitas.visitas_condicoes_gerais (Id INT PRIMARY KEY, DataColeta DATE NOT NULL, Condicoes TEXT NOT NULL,
    Foto1 VARCHAR(60) NOT NULL, Foto2 VARCHAR(60) NOT NULL, Foto3 VARCHAR(60) NOT NULL);
CREATE TABLE agrovisitas.visita_fotos (Id INT AUTO_INCREMENT PRIMARY KEY, Visita INT NOT NULL, Foto LONGTEXT NOT NULL,
    Seq INT NOT NULL);

CREATE OR REPLACE USER 'api'@'localhost' IDENTIFIED BY 'api';
GRANT ALL ON jtestes.* TO 'api'@'localhost';
GRANT ALL ON agrovisitas.* TO 'api'@'localhost';
